namespace ETModel
{
    /// <summary>
    /// 发给活动服（zone）的消息号
    /// </summary>
    public enum MsgId_ActivityServer : ushort
    {
        VOIDCLASH_LOOK_SCORE = 1,
        VOIDCLASH_REPORT_SCORE = 2,
    }
}
