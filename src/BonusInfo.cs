/*
 * A reward entry pairing an item id with an amount; the empty constructor leaves both at zero for
 * the setters to fill.
 */
namespace ETModel
{
    /// <summary>
    /// 奖励：物品id和数量
    /// </summary>
    public class BonusInfo
    {
        public int ClassId { get; set; }

        public int Amount { get; set; }

        public BonusInfo()
        {
        }

        public BonusInfo(int classId, int amount)
        {
            this.ClassId = classId;
            this.Amount = amount;
        }
    }
}
