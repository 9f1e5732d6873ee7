/*
 * Holds the battle error code string, whose value equals its name.
 */
namespace ETHotfix
{
    public static class BattleError
    {
        public const string Battle_NotMatch = "Battle_NotMatch";
    }
}
