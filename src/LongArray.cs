/*
 * A list of long ids built through Create with an initial capacity; Length and Count both report
 * the element count, and Dispose only clears the list, leaving the object empty.
 */
using System;
using System.Collections.Generic;

namespace ETModel
{
    /// <summary>
    /// 单位id列表，用完释放
    /// </summary>
    public class LongArray : IDisposable
    {
        private readonly List<long> values;

        private LongArray(int capacity)
        {
            this.values = new List<long>(capacity);
        }

        public static LongArray Create(int capacity)
        {
            return new LongArray(capacity);
        }

        public int Length => this.values.Count;

        public int Count => this.values.Count;

        /// <summary>
        /// Indexing outside 0 to Count - 1 throws from the underlying List.
        /// </summary>
        public long this[int index] => this.values[index];

        public void Add(long id)
        {
            this.values.Add(id);
        }

        public void Dispose()
        {
            this.values.Clear();
        }
    }
}
