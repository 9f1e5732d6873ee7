// Stand-in for NPBehave (behaviour-tree library): an editor popup, no effect at run time.
using System;

namespace NPBehave
{
    public class PopupAttribute : Attribute
    {
        public PopupAttribute(string[] values, string[] labels)
        {
        }

        public PopupAttribute(int[] values, string[] labels)
        {
        }
    }
}
