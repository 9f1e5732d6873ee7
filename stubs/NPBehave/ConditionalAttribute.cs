// Stand-in for NPBehave (behaviour-tree library): shows an editor field by a member's value, no effect at run time.
using System;

namespace NPBehave
{
    public class ConditionalAttribute : Attribute
    {
        public ConditionalAttribute(string member, BoolTest test)
        {
        }
    }

    public enum BoolTest
    {
        ShowIfTrue,
    }
}
