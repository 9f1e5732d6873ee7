namespace ETModel
{
    public static class Define
    {
        /// <summary>
        /// 战斗结算时回传阵容给客户端校验
        /// </summary>
        public const bool CheckTeam = true;
    }
}
