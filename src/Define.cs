/*
 * Holds compile-time constant switches; changing one means recompiling the code that reads it.
 */
namespace ETModel
{
    public static class Define
    {
        // 战斗结算时回传阵容给客户端校验
        public const bool CheckTeam = true;
    }
}
