/*
 * Behaviour-tree node that switches a living unit into an idle, move, attack, skill or death
 * state. It can also override the animation that state plays and return the unit to idle when the
 * state finishes. Execute builds a finish callback from up to two parts and passes it to
 * SetUnitState.
 */
using ETModel;
using NPBehave;
using System;

namespace ETHotfix
{
    [Serializable]
    [NodeMenuLabel("6_数据/设置单位状态")]
    public class NPSetUnitState : NPImpactData
    {
        #region 字段

        /// <summary>
        /// Stored as an integer and cast straight to UnitState in Execute.
        /// </summary>
        [Popup(new int[] { 1, 2, 3, 4, 5 },
        new string[] { "待机", "移动", "攻击", "技能", "死亡" })]
        [CustomLabel("状态")]
        public int State = 1;

        [CustomLabel("是否回到待机")]
        public bool IsAuto;

        /// <summary>
        /// Only the move, attack and skill states use this; other states ignore it.
        /// </summary>
        [CustomLabel("实际动画名")]
        public string RealAnim;

        [CustomLabel("是否释放者")]
        public bool IsSelf;

        #endregion 字段 end

        #region 方法

        //初始化
        protected override void OnInit()
        {
            base.IsSelfTarget = IsSelf;
        }

        //释放
        public override async ETTask<bool> Execute(BaseBattleField battleField, long releaseID, SubUnit target)
        {
            if (target == null || target.IsDie)
            {
                return true;
            }

            Action doFinish = null;
            string animKey = string.Empty;
            // The override is written to BattleData under the state's motion key, and the finish
            // callback clears that key, so the override lasts only until the state finishes.
            if (!string.IsNullOrEmpty(RealAnim))
            {
                switch (State)
                {
                    case (int)UnitState.Move:
                        animKey = "Motion_Move";
                        break;
                    case (int)UnitState.Attack:
                        animKey = "Motion_Attack";
                        break;
                    case (int)UnitState.Skill:
                        animKey = "Motion_Skill";
                        break;
                }
            }

            if (!string.IsNullOrEmpty(animKey))
            {
                target.BattleData.SetOther(animKey, RealAnim);
                doFinish += () =>
                {
                    target.BattleData.SetOther(animKey, string.Empty);
                };
            }

            // Delegates run in the order they were added: the animation key is cleared before the
            // unit returns to Idle. The Idle switch is skipped if the unit has died by then, and
            // with neither option doFinish stays null.
            if (IsAuto)
            {
                doFinish += () =>
                {
                    if (!target.IsDie)
                    {
                        target.SetUnitState(UnitState.Idle, null);
                    }
                };
            }
            target.SetUnitState((UnitState)State, doFinish);
            return true;
        }

        #endregion 方法 end
    }
}
