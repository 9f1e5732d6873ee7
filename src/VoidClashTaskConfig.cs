/*
 * Each row is one task in a Group, with target Cond and parallel Items/Nums reward arrays that are
 * passed to BonusInfoHelper.Create.
 */
using System.Collections.Generic;

namespace ETModel
{
    // 魔渊鏖战任务：TaskId 108 关卡积分达到Cond，109 三个基地共提升Cond级
    public class VoidClashTaskConfig : IConfig
    {
        public int Id { get; set; }

        public int Group { get; set; }

        public int TaskId { get; set; }

        public int Cond { get; set; }

        public int[] Items { get; set; }

        public int[] Nums { get; set; }

        public List<BonusInfo> GetBonusInfos()
        {
            return BonusInfoHelper.Create(this.Items, this.Nums);
        }
    }
}
