/*
 * Base for skill triggers. Subclasses hook up in Init, and Trigger decides whether a skill may
 * fire, by default through BaseCheck. BaseCheck runs state checks and then calls BaseTrigger,
 * which checks availability, cooldown, summon state and trigger area, and finally rolls
 * CommonProp. Probability rolls keep a per-skill miss counter in the unit's battle data, so a
 * guaranteed success comes after enough misses.
 */
using System;
using ETModel;
namespace ETHotfix
{
    public abstract class ATrigger
    {
        #region 重载
        public abstract void Init(SkillData data);

        /// <summary>
        /// Instant triggers hold no per-instance object; a subclass returning false here must
        /// override GetObj or it throws.
        /// </summary>
        public virtual bool IsInstant
        {
            get { return true; }
        }

        public virtual ATrigger GetObj()
        {
            if (IsInstant)
                return null;
            throw new Exception($"尝试获取未重写实例对象: {this.GetType()}");
        }

        public virtual void Dispose(SkillData data)
        {
        }
        #endregion

        public virtual bool Trigger(SkillData data, bool isAuto)
        {
            return BaseCheck(data, isAuto);
        }

        #region 基础校验
        
        public bool BaseCheck(SkillData data, bool isAuto)
        {
            // 检查技能是否配置
            if (data.Config == null || data.Unit == null) return false;
            // 施放中
            if (data.IsRelease  || data.IsRelative) 
                return false;
            // 检查是否能施放技能 0:可以 1:不可以 2:免疫技能
            if (data.Unit.UnitData.BattleData.CantRelease > 0)
                return false;
            if (data.Unit.BuffComponent != null && data.Unit.BuffComponent.UnableSkill)
                return false;
            // 如果是额外技能
            if (data.Config.SkillReleaseType >= SkillReleaseType.DefaultSkill && data.Config.SkillReleaseType != SkillReleaseType.ShapeSkill)
            {
                // Release types at or after DefaultSkill, other than ShapeSkill, stop here: those
                // at or after QTE pass without BaseTrigger or the busy checks below, and the rest
                // fail.
                if (data.Config.SkillReleaseType >= SkillReleaseType.QTE)
                    return true;
                return false;
            }
            if (!BaseTrigger(data, isAuto))
                return false;

            // Blocks firing when an automatic check finds the unit mid-attack, or when an active,
            // animated or exclusive skill would start while another skill is still counted as
            // running.
            if ((isAuto && data.Unit.BattleData.QueryBoolean("InAttack")) 
                || (data.Config.SkillReleaseType == SkillReleaseType.Active || data.Config.AttackAnim > 0 || data.Config.Other.QueryBoolean("IsExclusive", false)) && data.SkillComponent.InSkillCount > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 基础校验
        /// </summary>
        /// <param name="data"></param>
        public bool BaseTrigger(SkillData data, bool isAuto = true)
        {
            if (data.Config == null || data.Unit == null || data.SkillComponent == null || data.BattleField == null || data.BattleField.IsOver)
                return false;
            // 检查技能是否可用
            if (!(data.Unit.BattleData?.IsSkillAvailable(data.SkillID) ?? false))
                return false;
            // 技能达到施放上限
            if (data.Unit.BattleData?.IsSkillMaxLimit(data.SkillID) ?? false)
                return false;
            // A skill with a cooldown cannot fire again while its release is in progress.
            if (data.Config.CoolTime > 0 && data.IsRelease)
                return false;
            // CD未好
            if (data.CDPercent < Fix64.one)
                return false;
            // 召唤中
            if (!data.CheckSummon(true))
                return false;
            if (isAuto)
            {
                // A zero TriggerArea skips the distance test. A positive value is used as is, and
                // a negative one falls back to the unit's attack area plus 3.
                if (data.Config.TriggerArea != Fix64.zero)
                {
                    if (!data.CheckTriggerArea(data.Config.TriggerArea > 0 ? data.Config.TriggerArea : data.Unit.UnitData.AtkArea + 3))
                        return false;
                }
            }
            // 检查技能触发概率
            if (!CheckCommonProp(data))
                return false;
            return true;
        }

        /// <summary>
        /// Rolls the Prop chance, taking the guarantee count from the PropGuaranteed setting.
        /// </summary>
        public bool CheckProp(SkillData data)
        {
            int guaranteedCount = data.Other.QueryInt("PropGuaranteed", 0);
            return CheckPropEx(data, "Prop", guaranteedCount);
        }

        public bool CheckCommonProp(SkillData data)
        {
            int guaranteedCount = data.Other.QueryInt("CommonPropGuaranteed", 0);
            return CheckPropEx(data, "CommonProp", guaranteedCount);
        }

        /// <summary>
        /// Returns false when there is no battle info, even for a zero chance. Otherwise a chance
        /// of zero or less passes without any roll.
        /// </summary>
        private bool CheckPropEx(SkillData data, string type, int guaranteed)
        {
            // 检查是否100%成功
            Fix64 prop = data.Other.QueryFix64(type);
            if (data.BattleField?.BattleInfo == null)
                return false;
            if (prop > 0)
            {
                int guarantedCount = 0;
                bool guaranteedSuccess = false;
                string skillGuaranteedKey = string.Empty;
                // 保底次数
                if (guaranteed > 0)
                {
                    skillGuaranteedKey = $"{type}_{data.SkillID}";
                    guarantedCount = data.Unit?.BattleData?.QueryInt(skillGuaranteedKey) ?? 0;
                    guarantedCount++;
                    // This attempt counts toward the guarantee. With N 3 and 2 stored misses, the
                    // count becomes 3, rand is forced to zero, and the roll passes because prop is
                    // above zero.
                    if (guarantedCount >= guaranteed)
                    {
                        guaranteedSuccess = true;
                    }
                }
                Fix64 rand = guaranteedSuccess ? Fix64.zero : data.BattleField.BattleInfo.FightRandom.Next(Fix64.hundred, 10000);
                bool isSuccess = rand < prop;
                if (isSuccess)
                {
                    guarantedCount = 0;
                }
                // A success resets the counter to zero. The count is saved under a key built from
                // the roll type and skill id, so Prop and CommonProp misses are tracked separately
                // for each skill.
                if (guaranteed > 0 && !string.IsNullOrEmpty(skillGuaranteedKey))
                {
                    data.Unit?.BattleData?.SetOther(skillGuaranteedKey, guarantedCount);
                }
                if (!isSuccess)
                    return false;
            }
            return true;
        }
        
        public bool CheckTriggerUnitCamp(SkillData data, SubUnit sourceUnit)
        {
            if (sourceUnit == null)
                return false;
            return sourceUnit.TeamData == data.Unit.TeamData;
        }

        public bool CheckFromUnit(SkillData data, SubUnit unit)
        {
            if (data == null)
                return false;
            // The site rule comes from BattleCheckSite, which defaults to 0, and is tested for the
            // given unit relative to the skill owner.
            int fromSite = data.Other.QueryInt("BattleCheckSite", 0);
            // 检查发起单位范围
            if (!SingleComponent<SkillHelper>.Instance.IsSatisfySite(data.Unit, (SkillSite)fromSite, unit))
                return false;
            return true;
        }

        /// <summary>
        /// 技能生效前
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool CheckToUnit(SkillData data, SubUnit unit)
        {
            // A unit must pass the camp check, the configured skill site and, when SkillRequire is
            // set, the requirement check, in that order.
            if (unit == null || data == null)
            {
                return false;
            }
            // 检查阵营
            if (!data.CheckCamp(unit.TeamData))
                return false;

            // 检查范围
            if (!SingleComponent<SkillHelper>.Instance.IsSatisfySite(data.Unit, data.Config.SkillSite, unit))
                return false;
            // 检查限制条件
            if (data.Config.SkillRequire > 0)
            {
                if (!SingleComponent<SkillHelper>.Instance.IsSatisfyRequire(data, unit))
                    return false;
            }
            return true;
        }
        #endregion
    }
}
