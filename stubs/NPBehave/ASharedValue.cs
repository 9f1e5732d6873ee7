// Stand-in for NPBehave (behaviour-tree library): the base of a node's shared value.
using System;

namespace NPBehave
{
    public abstract class ASharedValue
    {
        public abstract Type ValueType { get; }
    }
}
