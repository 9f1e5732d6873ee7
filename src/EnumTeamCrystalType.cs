namespace ETModel
{
    /// <summary>
    /// 单位的来源类型（Unit.Type）
    /// </summary>
    public enum EnumTeamCrystalType
    {
        Pub = 1,
    }
}
