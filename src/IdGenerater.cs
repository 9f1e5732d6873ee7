/*
 * Process-wide ids from a counter seeded with game time shifted left 20 bits; Interlocked gives
 * concurrent callers distinct values.
 */
using System.Threading;

namespace ETModel
{
    public static class IdGenerater
    {
        private static long value = (long)DateMgr.Game.Now << 20;

        public static long GenerateId()
        {
            return Interlocked.Increment(ref value);
        }
    }
}
