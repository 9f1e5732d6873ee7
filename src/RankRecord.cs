/*
 * Rank entry reduced to the guid of the player it names.
 */
namespace ETModel
{
    public class RankRecord
    {
        public long Guid { get; set; }
    }
}
