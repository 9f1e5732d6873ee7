/*
 * Team kinds a player can hold; PlayerComponent reads Normal for power matching.
 */
namespace ETModel
{
    public enum TeamType
    {
        Normal = 1,
        Maze = 2,
        VoidClashBoss_Chisel = 3,
        VoidClashBoss_Tower = 4,
        VoidClashBoss_Advent = 5,
    }
}
