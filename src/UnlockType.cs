/*
 * Function ids for unlock checks; Maze is the one value defined.
 */
namespace ETModel
{
    public static class UnlockType
    {
        /// <summary>
        /// 功能id
        /// </summary>
        public enum Functions
        {
            Maze = 1,
        }
    }
}
