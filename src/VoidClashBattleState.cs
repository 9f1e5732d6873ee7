/*
 * Stage numbering for the Theme_VoidClashBattle rank activity and the test for its end.
 */
namespace ETModel
{
    // 魔渊鏖战阶段：1-3是战斗阶段，之后结束
    public static class VoidClashBattleState
    {
        public const int Over = 4;

        public static bool IsOver(int stage)
        {
            return stage >= Over;
        }
    }
}
