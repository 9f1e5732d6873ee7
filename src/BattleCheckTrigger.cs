/*
 * Fires a skill in response to battle events rather than when polled. Init reads the check type
 * and limits from the skill's config and subscribes one handler to the matching event. Each
 * handler decides which unit triggered the event and which unit the skill lands on, then calls
 * PreCheck. PreCheck applies interval windows, a use cap, unit filters, a low-HP gate and property
 * checks, and counts a use only when all of them pass. TriggerSkill then releases the skill,
 * either directly at the target or through a new release record that carries the trigger and other
 * unit ids. HP-change events can fire several times at once by accumulating positive HP change per
 * unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;
namespace ETHotfix
{
    public class BattleCheckTrigger : ATrigger
    {
        private SkillData m_SkillData;
        /// <summary>
        /// Uses counted in the current interval window; PreCheck resets it when the window
        /// advances.
        /// </summary>
        private int m_Count;
        /// <summary>
        /// Use cap per window, taken from TriggerValue; zero or less leaves uses unlimited.
        /// </summary>
        private int m_MaxCount;
        private string m_CheckType;
        /// <summary>
        /// 0 fires once per nonzero HP change, 1 fires once per accumulated HP milestone, and any
        /// other value behaves like 0.
        /// </summary>
        private int m_SubType;
        private Fix64 m_SubTypeValue;

        /// <summary>
        /// Per unit id, the positive HP change accumulated since that unit's last milestone;
        /// created lazily on first use.
        /// </summary>
        private Dictionary<long, Fix64> m_SubTypeRecords;
        
        private Fix64 m_Inteval;
        /// <summary>
        /// Index of the current interval window, floor(FixedTime / m_Inteval); e.g. interval 5 at
        /// time 12 gives window 2.
        /// </summary>
        private Fix64 m_IntevalTime;

        public override bool IsInstant
        {
            get { return false; }
        }

        public override ATrigger GetObj()
        {
            // A fresh instance lets each skill keep its own counters and records.
            return new BattleCheckTrigger();
        }

        public override void Init(SkillData data)
        {
            m_SkillData = data;
            m_Count = 0;
            m_MaxCount = data.Config.TriggerValue.int_value;
            m_CheckType = data.Other.QueryString("BattleCheckType", null);
            m_SubType = data.Other.QueryInt("BattleCheckSubType", 0);
            m_SubTypeValue = data.Other.QueryFix64("BattleCheckSubTypeValue");
            // Without a check type nothing is subscribed, so this trigger stays silent for the
            // skill.
            if (string.IsNullOrEmpty(m_CheckType))
            {
                Log.Error($"{ data.SkillID } 技能未配置检查时机点");
                return;
            }
            m_Inteval = data.Other.QueryFix64("BattleCheckInteval");
            // Records the window Init falls in, so uses count from here and reset once time
            // crosses into a later window.
            if (m_Inteval > 0)
            {
                m_IntevalTime = Fix64.Floor(m_SkillData.BattleField.FrameTimer.FixedTime / m_Inteval);
            }
            // HP-change and resist-control checks listen on their own events; every other check
            // type shares BattleUnitCheck and is filtered by key in the handler.
            switch (m_CheckType)
            {
                case "BattleCheckStartMainSkill":
                    data.Subscribe(m_CheckType, (SkillData skillData) => {
                        OnStartMainSkill(skillData);
                    }, blockable: true);
                    break;
                case "BattleCheckStartShapeSkill":
                    data.Subscribe(m_CheckType, (SkillData skillData) => {
                        OnStartShapeSkill(skillData);
                    }, blockable: true);
                    break;
                case "BattleCheckAfterSummon":
                    data.Subscribe(m_CheckType, (SkillData skillData, SubUnit unit) => {
                        OnAfterSummon(skillData, unit);
                    }, blockable: true);
                    break;
                case "BattleCheckBeforeHeroDie":
                    data.Subscribe(m_CheckType, (SubUnit fromUnit, SubUnit unit) => {
                        OnBeforeHeroDie(fromUnit, unit);
                    }, blockable: true);
                    break;
                case "Check_ChangeHp":
                    data.Subscribe("BattleUnitHpChangeCheck",
                        (SubUnit fromUnit, SubUnit unit, int changeHp) => {
                            OnBattleUnitHpChangeCheck(fromUnit, unit, changeHp);
                    }, blockable: true);
                    break;
                case "Check_ResistControl":
                    data.Subscribe("RefreshResistControl", 
                        (long unitId, int count) => { OnRefreshResistControl(unitId, count); }, 
                        blockable: true);
                    break;
                default:
                    data.Subscribe("BattleUnitCheck", 
                        (SubUnit fromUnit, SubUnit toUnit, string key) => { OnBattleUnitCheck(fromUnit, toUnit, key); }, 
                        blockable: true);
                    break;
            }
        }

        public override void Dispose(SkillData data)
        {
            base.Dispose(data);
            m_SkillData = null;
            m_CheckType = null;
            m_SubTypeRecords?.Clear();
            m_SubTypeRecords = null;
        }

        private bool PreCheck(SubUnit target, SubUnit from = null)
        {
            // 基础校验
            if (!BaseTrigger(m_SkillData))
                return false;
            // A later window restarts the use count; e.g. interval 5 moving from time 9 to 10 goes
            // from window 1 to window 2.
            if (m_Inteval > 0)
            {
                if (m_SkillData.BattleField?.FrameTimer != null)
                {
                    var inteval = Fix64.Floor(m_SkillData.BattleField.FrameTimer.FixedTime / m_Inteval);
                    if (inteval > m_IntevalTime)
                    {
                        m_IntevalTime = inteval;
                        m_Count = 0;
                    }
                }
            }
            // 超过施放次数
            if (m_MaxCount > 0)
            {
                if (m_Count >= m_MaxCount)
                    return false;
            }
            // 触发单位范围限制
            if (!CheckFromUnit(m_SkillData, from))
                return false;
            // 受击单位范围限制
            if (!CheckToUnit(m_SkillData, target))
            {
                return false;
            }
            // Optional low-HP gate given as a percent: with 30, the target's HpPercent must be
            // below 0.3.
            Fix64 hpLimit = m_SkillData.Other.QueryFix64("CheckLowHpLimit");
            if (hpLimit > 0)
            {
                if (target.HpPercent >= (hpLimit / Fix64.hundred))
                {
                    return false;
                }
            }
            if (!CheckProp(m_SkillData))
                return false;
            // The use is counted only after every check has passed, so rejected events never
            // consume the cap; reaching the cap also sets Disable on the release data.
            if (m_MaxCount > 0)
            {
                m_Count++;
                if (m_Count >= m_MaxCount)
                {
                    m_SkillData.GetReleaseData(false).SetBoolean("Disable", true);
                }
            }
            return true;
        }

        private void TriggerSkill(SubUnit unit, SubUnit triggerUnit = null, SubUnit otherUnit = null)
        {
            // Without a trigger unit, the skill locks the unit as its target and is released at
            // its position; otherwise a new release record is built so the deployed skill can read
            // the trigger id, the other unit id and the position.
            if (triggerUnit == null)
            {
                m_SkillData.Deployer.LockTarget(unit);
                m_SkillData.ReleaseSkill(unit.Position, false, true);
                return;
            }
            // 重复使用则需要重置时间
            m_SkillData.ResetTime();
            long releaseID = m_SkillData.BattleField.IDGenerater.Get();
            var releaseData = m_SkillData.Deployer.CreateReleaseData(releaseID, 0, unit);
            releaseData.SetLong("CheckTriggerId", triggerUnit.Id);
            if (otherUnit != null)
                releaseData.SetLong("CheckTargetId", otherUnit.Id);
            releaseData.Set("Position", unit.Position);
            m_SkillData.Deployer.DeploySkill(releaseID);
        }

        #region 触发监听

        private void OnStartMainSkill(SkillData skillData)
        {
            var unit = skillData.Unit;
            // The casting unit is both the target and the trigger unit.
            if (!PreCheck(unit))
                return;
            TriggerSkill(unit, unit);
        }

        private void OnStartShapeSkill(SkillData skillData)
        {
            var unit = skillData.Unit;
            if (!PreCheck(unit))
                return;
            TriggerSkill(unit, unit);
        }

        private void OnAfterSummon(SkillData skillData, SubUnit unit)
        {
            // The summoned unit is the target, and the summoner is both the source for PreCheck
            // and the trigger unit.
            if (!PreCheck(unit, skillData.Unit))
                return;
            TriggerSkill(unit, skillData.Unit);
        }

        private void OnBeforeHeroDie(SubUnit fromUnit, SubUnit unit)
        {
            // The dying unit is the target, and fromUnit is both the source and the trigger unit.
            if (!PreCheck(unit, fromUnit))
                return;
            TriggerSkill(unit, fromUnit);
        }

        private void OnBattleUnitCheck(SubUnit fromUnit, SubUnit toUnit, string key)
        {
            // Every default-case instance receives every BattleUnitCheck event, so events for
            // other check types are dropped here.
            if (key != m_CheckType)
                return;
            bool isEnemy = m_SkillData.Config.IsEnemy;
            SubUnit triggerUnit = null;
            SubUnit otherUnit = null;
            // Hit keys make the hit unit the trigger and the attacker the other unit; other keys
            // make the acting unit the trigger.
            if (key == "Check_Hited" || key == "Check_ShapeHited" || key == "Check_AnyHited" ||
                key == "Check_AnySkillHited" || key == "Check_PreHeroSkillHited")
            {
                triggerUnit = toUnit;
                otherUnit = fromUnit;
                if (isEnemy)
                {
                    var temp = toUnit;
                    toUnit = fromUnit;
                    fromUnit = temp;
                }
            }
            else
            {
                triggerUnit = fromUnit;
                otherUnit = toUnit;
                // After either swap, toUnit is otherUnit when IsEnemy is set and triggerUnit when
                // it is not; e.g. a hit with IsEnemy aims the skill at the attacker.
                if (!isEnemy)
                {
                    var temp = toUnit;
                    toUnit = fromUnit;
                    fromUnit = temp;
                }
            }
            // 铁律!: from= 技能发起者, to= 受击者
            // 检查消息触发单位
            if (!CheckTriggerUnitCamp(m_SkillData, triggerUnit))
                return;
            if (!PreCheck(toUnit, fromUnit))
                return;
            TriggerSkill(toUnit, triggerUnit, otherUnit);
        }
        
        private void OnBattleUnitHpChangeCheck(SubUnit fromUnit, SubUnit toUnit, int changeHp)
        {
            // The unit whose HP changed is the trigger; with IsEnemy the skill instead targets the
            // unit that caused the change.
            bool isEnemy = m_SkillData.Config.IsEnemy;
            SubUnit triggerUnit = toUnit;
            SubUnit otherUnit = fromUnit;
            if (triggerUnit == null)
                return;
            if (isEnemy)
            {
                var temp = toUnit;
                toUnit = fromUnit;
                fromUnit = temp;
            }
            // 铁律!: from= 技能发起者, to= 受击者
            // 检查消息触发单位
            if (!CheckTriggerUnitCamp(m_SkillData, triggerUnit))
                return;
            // Milestone mode can yield several triggers from one large HP change.
            int count = GetBattleCheckSubTypeTriggerCount(triggerUnit, changeHp);
            if (count <= 0)
                return;
            // PreCheck runs on each iteration, so hitting the use cap or failing a check stops the
            // remaining triggers.
            for (int i = 0; i < count; i++)
            {
                if (!PreCheck(toUnit, fromUnit))
                    break;
                TriggerSkill(toUnit, triggerUnit, otherUnit);
            }
        }

        private void OnRefreshResistControl(long unitId, int count)
        {
            if (count <= 0)
                return;
            // The unit is looked up by id; a missing field or unit drops the event.
            var unit = m_SkillData?.BattleField?.GetUnit(unitId, false);
            if (unit == null)
                return;
            if (!CheckTriggerUnitCamp(m_SkillData, unit))
                return;
            // The unit whose resistance refreshed serves as the target, the source and the trigger
            // unit.
            if (!PreCheck(unit, unit))
                return;
            TriggerSkill(unit, unit);
        }

        private int GetBattleCheckSubTypeTriggerCount(SubUnit unit, int changeHp)
        {
            switch (m_SubType)
            {
                case 0:
                    // Both gains and losses fire once here; only a zero change is ignored.
                    if (changeHp == 0)
                        return 0;
                    return 1;
                case 1:
                    return GetAccCostHpPercentTriggerCount(unit, changeHp);
            }
            if (changeHp == 0)
                return 0;
            return 1;
        }

        private int GetAccCostHpPercentTriggerCount(SubUnit unit, int changeHp)
        {
            // Only positive changes add to the running total; a dead unit, a unit with
            // non-positive max HP or a non-positive percent yields nothing and leaves the record
            // untouched.
            if (unit == null || unit.IsDie || unit.MaxHp <= 0 || changeHp <= 0 || m_SubTypeValue <= Fix64.zero)
                return 0;
            if (m_SubTypeRecords == null)
                m_SubTypeRecords = new Dictionary<long, Fix64>();
            Fix64 accHp = m_SubTypeRecords.TryGetValue(unit.Id, out var existed) ? existed : Fix64.zero;
            accHp += changeHp;
            // The milestone is the configured percent of max HP: MaxHp 1000 with value 10 gives
            // 100.
            Fix64 hpMilestone = unit.MaxHp * m_SubTypeValue / Fix64.hundred;
            if (hpMilestone <= Fix64.zero)
            {
                m_SubTypeRecords[unit.Id] = accHp;
                return 0;
            }
            // Each whole milestone passed fires once; e.g. a stored 50 plus a change of 230 gives
            // 280, so 2 triggers with 80 carried over.
            int milestoneCount = (accHp / hpMilestone).int_value;
            if (milestoneCount <= 0)
            {
                m_SubTypeRecords[unit.Id] = accHp;
                return 0;
            }
            m_SubTypeRecords[unit.Id] = accHp - (milestoneCount * hpMilestone);
            return milestoneCount;
        }
        #endregion

        #region 辅助
        
        /// <summary>
        /// Polled triggering is refused; this trigger acts through its event handlers instead.
        /// </summary>
        public override bool Trigger(SkillData data, bool isAuto)
        {
            return false;
        }
        #endregion
    }
}
