/*
 * Behaviour-tree node that changes a battle unit's state: entering or leaving the battle, AI
 * control, release locks, air or ground site, selectability, revive flags, and a per-battle count
 * of a skill's effects. Execute first applies the states that also concern dead units, then
 * returns for dead targets, and only then applies the states that change a living unit.
 * CantRelease is a counter that paired states raise and lower, so each raise must be matched by
 * its partner.
 */
using ETModel;
using NPBehave;
using System;

namespace ETHotfix
{
    [Serializable]
    [NodeMenuLabel("6_数据/单位战场状态")]
    public class NPSetUnitBattleFieldState : NPImpactData
    {
        #region 字段

        /// <summary>
        /// State is saved as an integer; the popup values must keep matching BattleUnitState, whose
        /// members up to ShowBarEffect are numbered implicitly.
        /// </summary>
        [Popup(new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 },
        new string[] { "进入战场", "离开战场", "自定义AI", "取消自定义AI", "禁止释放技能", "取消禁止释放技能", "隐藏其它条", "显示其它条", "切换空中单位", "切换地面单位", "技能整场生效次数", "隐藏血条特效", "显示血条特效", "正在复活", "延迟复活", "可以选中", "无法选中" })]
        [CustomLabel("状态")]
        public int State;

        [Conditional("IsValue", BoolTest.ShowIfTrue)]
        [CustomLabel("值")]
        public bool Value;

        [Conditional("IsIntValue", BoolTest.ShowIfTrue)]
        [CustomLabel("值")]
        public int IntValue;

        [CustomLabel("是否释放者")]
        public bool IsSelf;

        /// <summary>
        /// Shows the bool for InRelive and every later state; of those, Execute reads Value only
        /// for InRelive and DelayRelive.
        /// </summary>
        public bool IsValue
        {
            get
            {
                return State >= (int)BattleUnitState.InRelive;
            }
        }

        public bool IsIntValue
        {
            get
            {
                return State == (int)BattleUnitState.SkillEffectTimes;
            }
        }

        #endregion 字段 end

        #region 方法

        //初始化
        protected override void OnInit()
        {
            // SkillEffectTimes always targets the releaser, as IsSelf does.
            IsSelfTarget = IsSelf || State == (int)BattleUnitState.SkillEffectTimes;
        }

        //释放
        public override async ETTask<bool> Execute(BaseBattleField battleField, long releaseID, SubUnit target)
        {
            if (target == null)
            {
                return true;
            }

            //复活类
            switch (State)
            {
                case (int)BattleUnitState.SkillEffectTimes:
                    // An IntValue of zero or less counts as 1. When UpdateSkillEffectTimes returns
                    // true for this skill id, the release's SkillData is flagged Disable; if the
                    // node is UnAvailable, Execute returns false and sets no flag.
                    int times = IntValue > 0 ? IntValue : 1;
                    //首次触发
                    if (RuntimeTree.SubUnit?.BattleData != null &&
                        RuntimeTree.SubUnit.BattleData.UpdateSkillEffectTimes(RuntimeTree.SkillConfig.Id, times, 1))
                    {
                        if (UnAvailable)
                        {
                            return false;
                        }

                        battleField.SkillRelease.Get(releaseID).Query<SkillData>("SkillData").GetReleaseData().
                            SetBoolean("Disable", true);
                    }

                    break;

                // The revive flags are applied before the death check, so they also reach dead
                // units.
                case (int)BattleUnitState.InRelive:
                    target.InRelive = Value;
                    break;

                case (int)BattleUnitState.DelayRelive:
                    target.BattleData?.SetBoolean("DelayRelive", Value);
                    break;
            }

            // Everything below needs a living target; dead targets return true unchanged.
            if (target.IsDie)
            {
                return true;
            }

            switch (State)
            {
                // EnterBattle reverses OutBattle's select and AI changes and lowers CantRelease by
                // one. Because CantRelease is a counter, an EnterBattle with no earlier OutBattle
                // or CantRelease leaves it below where it started.
                case (int)BattleUnitState.EnterBattle:
                    target.ReleaseCanSelect(-1);
                    target.RefreshCustomeAI(false);
                    target.UnitData.BattleData.CantRelease -= 1;
                    break;

                case (int)BattleUnitState.OutBattle:
                    target.AddCanSelect();
                    target.RefreshCustomeAI(true);
                    target.UnitData.BattleData.CantRelease += 1;
                    break;

                case (int)BattleUnitState.CustomAI:
                    target.RefreshCustomeAI(true);
                    break;

                case (int)BattleUnitState.AutoAI:
                    target.RefreshCustomeAI(false);
                    break;

                // These raise and lower the same counter as the battle states, so stacked locks
                // need one CanRelease each.
                case (int)BattleUnitState.CantRelease:
                    target.UnitData.BattleData.CantRelease += 1;
                    break;

                case (int)BattleUnitState.CanRelease:
                    target.UnitData.BattleData.CantRelease -= 1;
                    break;

                case (int)BattleUnitState.Hover:
                    target.BattleField.BattleUnit.ChangeSite(target, 2);
                    break;

                case (int)BattleUnitState.Unhover:
                    target.BattleField.BattleUnit.ChangeSite(target, 1);
                    break;

                // These make the same calls as EnterBattle and OutBattle but leave AI and release
                // locks alone.
                case (int)BattleUnitState.CanSelect:
                    target.ReleaseCanSelect(-1);
                    break;

                case (int)BattleUnitState.CantSelect:
                    target.AddCanSelect();
                    break;
            }
            return true;
        }

        #endregion 方法 end
    }

    /// <summary>
    /// Members before InRelive take implicit values 0 to 12 in order, and InRelive through
    /// CantSelect are fixed at 13 to 16. Inserting a member above InRelive shifts the saved State
    /// of existing nodes.
    /// </summary>
    public enum BattleUnitState
    {
        //进入战场
        EnterBattle = 0,

        //离开战场
        OutBattle,

        //自定义AI
        CustomAI,

        //取消自定义AI
        AutoAI,

        //禁止释放
        CantRelease,

        //取消禁止释放
        CanRelease,

        //隐藏血条等
        HideOtherBar,

        //显示
        ShowOtherBar,

        //地空切换
        Hover,

        Unhover,

        //技能整场生效次数
        SkillEffectTimes,

        //隐藏血条特效
        HideBarEffect,

        //显示血条特效
        ShowBarEffect,

        InRelive = 13, //复活中队友无法释放技能

        DelayRelive = 14, //延迟复活
        //是否可以选中
        CanSelect = 15,

        CantSelect = 16,
    }
}
