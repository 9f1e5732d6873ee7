namespace ETModel
{
    /// <summary>
    /// 每日记录的类型
    /// </summary>
    public enum RecordType
    {
        ActivityDici = 1,
    }
}
