/*
 * Wraps System.Random with range helpers and weighted and no-repeat picks. RandomX.I shares the
 * library's process-wide Random.Shared. Get builds a separate seeded instance whose sequence
 * repeats for the same seed.
 */
using System;
using System.Collections.Generic;

namespace ETModel
{
    public class RandomX : IDisposable
    {
        /// <summary>
        /// Random.Shared is the library's thread-safe shared generator, so this instance cannot be
        /// reseeded or reproduced.
        /// </summary>
        public static RandomX I { get; } = new RandomX(Random.Shared);

        private readonly Random random;

        private RandomX(Random random)
        {
            this.random = random;
        }

        /// <summary>
        /// 按种子取一个可重现的随机器，用完释放
        /// </summary>
        public static RandomX Get(long seed)
        {
            // Both 32-bit halves are folded into one int seed, so seeds that differ only in the
            // high bits still differ. Example: seed (1<<32)|5 gives 5 ^ 1 = 4.
            return new RandomX(new Random((int)(seed ^ (seed >> 32))));
        }

        /// <summary>
        /// [min, max)
        /// </summary>
        public int Next(int min, int max)
        {
            return this.random.Next(min, max);
        }

        /// <summary>
        /// [min, max]
        /// </summary>
        public int Select(int min, int max)
        {
            // Adding 1 to max makes the upper bound inclusive, e.g. Select(1, 3) yields 1, 2 or 3.
            return this.random.Next(min, max + 1);
        }

        /// <summary>
        /// 按权重选下标，没有可选的返回-1
        /// </summary>
        public int Select(int[] weights, int totalWeight)
        {
            // Draws in [0, totalWeight) and walks the weights, subtracting each until the draw
            // falls inside one. Example: weights {2,3}, total 5, draw 3: 3 is not below 2, so the
            // draw becomes 1, which is below 3, giving index 1. All-zero weights, or a total above
            // the real sum, can end at -1.
            int value = this.random.Next(totalWeight);
            for (int i = 0; i < weights.Length; i++)
            {
                if (value < weights[i])
                {
                    return i;
                }
                value -= weights[i];
            }
            return -1;
        }

        public int Select(int[] weights)
        {
            int total = 0;
            foreach (int weight in weights)
            {
                total += weight;
            }
            return this.Select(weights, total);
        }

        public T SelectItem<T>(List<T> list)
        {
            // An empty list makes Next(0) return 0, and indexing then throws.
            return list[this.random.Next(list.Count)];
        }

        /// <summary>
        /// 不重复地选count个，不够时全选
        /// </summary>
        public List<T> SelectItems<T>(List<T> list, int count)
        {
            // The picks come from a copy, so the caller's list is left as it was. Removing each
            // pick from the pool keeps items from repeating.
            List<T> pool = new List<T>(list);
            List<T> result = new List<T>();
            while (result.Count < count && pool.Count > 0)
            {
                int index = this.random.Next(pool.Count);
                result.Add(pool[index]);
                pool.RemoveAt(index);
            }
            return result;
        }

        /// <summary>
        /// No resources are held, so wrapping Get in a using block costs nothing.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
