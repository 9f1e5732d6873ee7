namespace ETModel
{
    public enum BattleType
    {
        VoidClash = 1,
    }
}
