/*
 * Turns a target unit's custom AI on or off by passing IsCustom to RefreshCustomeAI.
 */
using ETModel;
using NPBehave;
using System;

namespace ETHotfix
{
    [Serializable]
    [NodeMenuLabel("6_数据/单位自定义状态")]
    public class NPUnitCustom : NPImpactData
    {
        #region 字段

        [CustomLabel("是否自定义AI")]
        public bool IsCustom = true;

        #endregion 字段 end

        #region 方法

        //释放
        public override async ETTask<bool> Execute(BaseBattleField battleField, long releaseID, SubUnit target)
        {
            // A null or dead target is skipped, but the node still returns true.
            if (target == null || target.IsDie)
            {
                return true;
            }

            target.RefreshCustomeAI(IsCustom);
            return true;
        }

        #endregion 方法 end
    }
}
