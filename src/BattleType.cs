/*
 * Enums for battle kinds, daily record kinds, and ushort message ids for the activity server.
 */
namespace ETModel
{
    public enum BattleType
    {
        VoidClash = 1,
    }

    // 每日记录的类型
    public enum RecordType
    {
        ActivityDici = 1,
    }

    // 发给活动服(zone)的消息号
    public enum MsgId_ActivityServer : ushort
    {
        VOIDCLASH_LOOK_SCORE = 1,
        VOIDCLASH_REPORT_SCORE = 2,
    }
}
