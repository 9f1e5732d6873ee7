/*
 * Extracts the low 32 bits of a guid, e.g. 0x100000005 gives 5.
 */
namespace ETHotfix
{
    public static class GuidHelper
    {
        /// <summary>
        /// 玩家guid的低32位是区内的uid
        /// </summary>
        public static long UID(this long guid)
        {
            return guid & 0xFFFFFFFF;
        }
    }
}
