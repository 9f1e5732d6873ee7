// Stand-in for the activity (zone) server, reached through Api.Zone; keeps its state in memory in this process.
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
    public class ZoneServer
    {
        // (开始时间, 活动id) => 玩家 => 上报的积分
        private readonly Dictionary<(long, int), Dictionary<long, DData>> scores = new Dictionary<(long, int), Dictionary<long, DData>>();

        public ETTask<DData> SendZone(long startTime, ushort msgId, DData body)
        {
            var key = (startTime, body.QueryInt("id"));
            if (!this.scores.TryGetValue(key, out Dictionary<long, DData> zone))
            {
                zone = new Dictionary<long, DData>();
                this.scores[key] = zone;
            }
            long guid = body.QueryLong("guid");
            DData response = new DData();
            switch ((MsgId_ActivityServer)msgId)
            {
                case MsgId_ActivityServer.VOIDCLASH_REPORT_SCORE:
                    zone[guid] = body;
                    break;
                case MsgId_ActivityServer.VOIDCLASH_LOOK_SCORE:
                    // 各基地积分、总积分和区内名次
                    if (zone.TryGetValue(guid, out DData score))
                    {
                        int rank = 1;
                        foreach (DData other in zone.Values)
                        {
                            if (other.QueryInt("s") > score.QueryInt("s"))
                            {
                                ++rank;
                            }
                        }
                        response = new DData("s1", score.QueryInt("s1"), "s2", score.QueryInt("s2"), "s3", score.QueryInt("s3"), "s", score.QueryInt("s"), "rank", rank);
                    }
                    break;
                default:
                    response = ResponseUtil.CommonError(PublicError.Data_Error);
                    break;
            }
            return ETTask<DData>.FromResult(response);
        }
    }
}
