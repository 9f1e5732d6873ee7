// Stand-in for NPBehave (behaviour-tree library): an editor label, no effect at run time.
using System;

namespace NPBehave
{
    public class CustomLabelAttribute : Attribute
    {
        public CustomLabelAttribute(string label)
        {
        }
    }
}
