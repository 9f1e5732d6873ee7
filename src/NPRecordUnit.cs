/*
 * Node that passes a target to RecordUnit with the IsRecord and IsMain flags, or, when IsNum is
 * set, instead adds one to a per-target count in the release data that RuntimeTree.GetReleaseData
 * picks from IsMain.
 */
using ETModel;
using NPBehave;
using System;

namespace ETHotfix
{
    [Serializable]
    [NodeMenuLabel("6_数据/记录单位")]
    public class NPRecordUnit : NPImpactData
    {
        #region 字段

        [CustomLabel("是否记录")]
        public bool IsRecord;

        [CustomLabel("记录次数")]
        public bool IsNum;

        [CustomLabel("是否主技能记录")]
        public bool IsMain;

        [CustomLabel("是否释放者")]
        public bool IsSelf;

        #endregion 字段 end

        #region 方法

        //初始化
        protected override void OnInit()
        {
            // Copies the IsSelf flag into the base class's IsSelfTarget during initialisation.
            base.IsSelfTarget = IsSelf;
        }

        //释放
        public override async ETTask<bool> Execute(BaseBattleField battleField, long releaseID, SubUnit target)
        {
            // Record mode runs before the UnAvailable check, so it still records when the node is
            // unavailable.
            if (!IsNum)
            {
                RecordUnit(target, IsRecord, IsMain);
                return true;
            }

            // In count mode, only UnAvailable reports failure; a null target or missing release
            // data still returns true.
            if (UnAvailable)
            {
                return false;
            }

            if (target == null)
            {
                return true;
            }

            DData data = RuntimeTree.GetReleaseData(IsMain);
            if (data == null)
            {
                return true;
            }

            //增加记录次数
            data.AddInt("R_" + target.Id2Key, 1);
            return true;
        }

        #endregion 方法 end
    }
}
