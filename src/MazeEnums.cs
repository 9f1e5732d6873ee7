/*
 * Maze enums for node states, node kinds and hospital options; nodes store state and kind as plain
 * ints cast from these.
 */
namespace ETModel
{
    /// <summary>
    /// 迷宫点的状态
    /// </summary>
    public enum EnumMazeState
    {
        NotPass = 0,
        Pass = 1,
        Reveal = 2,
        Auditing = 3,
    }

    public enum EnumMazePointType
    {
        None = 0,
        Battle = 1,
        Reward = 2,
        Hospital = 3,
        Shop = 4,
        Pub = 5,
        Boss = 6,
    }

    /// <summary>
    /// 医院的选项（客户端参数s）
    /// </summary>
    public enum EnumMazeBuildStatus
    {
        Revive = 1,
        Nitrogen = 2,
        Pill = 3,
    }
}
