/*
 * Behaviour-tree node that writes one value under a chosen key. Depending on the key, the value
 * goes into the skill tree's DData, the skill release's data, or the release data of its
 * SkillData. DoArray resolves the key, can compute an attribute factor from the releaser, and then
 * writes a bool, int or Fix64 according to IsBool, IsInt and IsFloat, checked in that order. Int
 * and Fix64 values can be scaled by a ValueType source and added to the stored value, and Fix64
 * values can also be capped.
 */
using ETModel;
using NPBehave;
using System;

namespace ETHotfix
{
    [Serializable]
    [NodeMenuLabel("6_数据/设置值")]
    public class NPSetValue : NPImpactData
    {
        #region 字段

        [Popup(new string[] { "", "IsCrit", "ExtLoopCount", "CustomLastTime", "ReleaseDamage", "ExtDamage", "FixDamageValue",
        "ExtBuffValue", "ExtBuffValuePercent", "AreaUpdateAbort", "TreeValue", "KillTarget", "Flag", "ActionDataExcuteCount", "ReleaseTime", "CauseSkillDamage" },
        new string[] { "无", "暴击", "额外循环次数", "自定义持续时间", "伤害比例", "额外伤害比例", "固定伤害变化值",
        "额外Buff值", "额外Buff值比例", "停止等待", "计数器", "击杀敌人", "技能标记位", "技能执行次数", "技能释放时间", "技能造成伤害" })]
        [CustomLabel("键")]
        public string Key = "";

        [CustomLabel("读取玩家属性")]
        public bool IsPlayerFeature;

        /// <summary>
        /// A non-empty CustomKey replaces Key and makes IsBool, IsInt and IsFloat all true, so
        /// BoolValue, IntValue and FloatValue together decide which path DoArray takes.
        /// </summary>
        [CustomLabel("自定义键")]
        public string CustomKey = "";

        /// <summary>
        /// Names the multiplier source; only MultiTargetsNum affects ints, while floats accept
        /// every entry.
        /// </summary>
        [Popup(new string[] { "", "MultiTargetsNum", "ShieldCostValue", "ShieldRemainValue", "Crit10", "Crit5", "Attack" },
        new string[] { "无", "x目标数量", "x护盾吸收值", "x护盾剩余值", "x每10%暴击", "x每5%暴击", "x攻击力" })]
        [CustomLabel("值类型")]
        public string ValueType = "";

        [Conditional("IsFeature", BoolTest.ShowIfTrue)]
        [Popup(new string[] { "", "HpHigh50" },
        new string[] { "无", "血量高于50%" })]
        [CustomLabel("属性条件")]
        public string FeatureCond = "";

        [Conditional("IsFeature", BoolTest.ShowIfTrue)]
        [CustomLabel("属性Key")]
        public string FeatureKey;

        [Conditional("IsFeature", BoolTest.ShowIfTrue)]
        [CustomLabel("属性转化比例/")]
        public float FeatureTimes;

        [Conditional("IsFeature", BoolTest.ShowIfTrue)]
        [CustomLabel("属性比例*")]
        public float FeaturePercent;

        [Conditional("IsBool", BoolTest.ShowIfTrue)]
        [CustomLabel("值")]
        public bool BoolValue;

        [Conditional("IsInt", BoolTest.ShowIfTrue)]
        [CustomLabel("目标值")]
        public int IntValue;

        [Conditional("IsFloat", BoolTest.ShowIfTrue)]
        [CustomLabel("目标值")]
        public float FloatValue;

        /// <summary>
        /// Zero or less disables the cap; otherwise the stored float, after any addition, never
        /// exceeds this.
        /// </summary>
        [Conditional("IsFloat", BoolTest.ShowIfTrue)]
        [CustomLabel("目标限制值")]
        public float FloatLimitValue;

        [Conditional("GetShowAdd", BoolTest.ShowIfTrue)]
        [CustomLabel("是否增加")]
        public bool IsAdd;

        public bool IsFeature { get { return IsPlayerFeature; } }
        public bool IsCustom { get { return !string.IsNullOrEmpty(CustomKey); } }
        public bool IsBool { get { return IsCustom || Key == "IsCrit" || Key == "AreaUpdateAbort" || Key == "KillTarget" || Key == "Flag"; } }
        public bool IsInt { get { return IsCustom || Key == "ExtLoopCount" || Key == "InvokeIndex" || Key == "TreeValue" || Key == "ActionDataExcuteCount" || Key == "CauseSkillDamage"; } }
        /// <summary>
        /// With a preset key, IsFloat holds only for keys that are neither bool nor int, such as
        /// ExtDamage or ReleaseTime.
        /// </summary>
        public bool IsFloat { get { return IsCustom || (!IsBool && !IsInt); } }
        public bool GetShowAdd { get { return IsInt || IsFloat; } }

        #endregion 字段 end

        #region 方法

        public override bool IsArray
        {
            get
            {
                return true;
            }
        }

        public async override ETTask<bool> DoArray(BaseBattleField battleField, long releaseID, LongArray targets)
        {
            ETRuntimeTree erTree = OwnerRuntimeTree as ETRuntimeTree;
            string key = CustomKey;
            if (!IsCustom)
            {
                key = Key;
            }

            if (string.IsNullOrEmpty(key))
            {
                return true;
            }

            DData releaseData = battleField.SkillRelease.Get(releaseID);
            // Keys are routed to storage: ReleaseDamage, Flag, ActionDataExcuteCount and
            // CauseSkillDamage go to the release's data, ReleaseTime to its SkillData's release
            // data, and every other key to the tree's DData.
            DData data = erTree.DData;

            switch (key)
            {
                case "ReleaseDamage":
                case "Flag":
                case "ActionDataExcuteCount":
                case "CauseSkillDamage":
                    data = releaseData;
                    break;

                case "ReleaseTime":
                    data = releaseData.Query<SkillData>("SkillData").GetReleaseData();
                    break;
            }

            Fix64 extKeyValue = Fix64.zero;
            if (IsFeature)
            {
                // Unlike NPRecordValue, a failed HpHigh50 check skips the whole write and returns
                // true, the attribute always comes from the releaser, and FeaturePercent applies
                // even when the attribute is not positive. Example: attribute 250, FeatureTimes
                // 100 and FeaturePercent 50 give 2 * 0.5 = 1.
                if (FeatureCond == "HpHigh50" && erTree.SubUnit.HpPercent < 0.5f)
                {
                    //高于血量
                    return true;
                }

                Fix64 extValue = erTree.SubUnit.BattleData?.QueryFix64(FeatureKey) ?? Fix64.zero;
                //转化比例
                extValue = FeatureTimes > 0 ? Fix64.Floor(extValue / FeatureTimes).int_value : extValue;
                //属性比例
                if (FeaturePercent > 0)
                {
                    extValue *= FeaturePercent / Fix64.hundred;
                }

                extKeyValue = extValue;
            }

            //直接设置为true
            if (IsBool && (!IsCustom || BoolValue))
            {
                // A preset bool key always writes BoolValue. A custom key reaches this branch only
                // when BoolValue is true; otherwise it falls to the int path, and then to the
                // float path when IntValue is 0. Example: a custom key with BoolValue false and
                // IntValue 0 writes FloatValue as a Fix64.
                data.SetBoolean(key, BoolValue);
            }
            else if (IsInt && (!IsCustom || IntValue != 0))
            {
                // The factor multiplies and then truncates, so IntValue 3 with factor 1.5 gives 4.
                // The target-count multiplier follows, and a null list yields 0.
                int value = IntValue;
                if (extKeyValue > 0)
                {
                    value = (value * extKeyValue).int_value;
                }

                //其他默认为0做数量叠加类型
                //目标数量
                if (ValueType == "MultiTargetsNum")
                {
                    value *= targets?.Length ?? 0;
                }
                if (IsAdd)
                {
                    data.AddInt(key, value);
                }
                else
                {
                    data.SetInt(key, value);
                }
            }
            else if (IsFloat)
            {
                // Percentage sources divide FloatValue by 100 first, so FloatValue 50 with
                // CostShield 400 gives 50 / 100 * 400 = 200.
                Fix64 finalValue = FloatValue;
                switch (ValueType)
                {
                    //目标数目
                    case "MultiTargetsNum":
                        finalValue *= targets?.Length ?? 0;
                        break;
                    //护盾基数
                    case "ShieldCostValue":
                        int costShield = releaseData.QueryInt("CostShield");
                        finalValue = finalValue / 100 * costShield;
                        break;
                    //护盾剩余吸收基数
                    case "ShieldRemainValue":
                        int remainShield = releaseData.QueryInt("RemainShield");
                        finalValue = finalValue / 100 * remainShield;
                        break;
                    //10%暴击
                    case "Crit10":
                        // Crit is divided into whole steps of DECIMAL_DOT_1 and truncated, and
                        // FloatValue per cent is granted for each step; Crit5 does the same with
                        // DECIMAL_DOT_05.
                        int crit10 = (erTree.SubUnit.UnitData.Crit / Fix64.DECIMAL_DOT_1).int_value;
                        finalValue = finalValue / 100 * crit10;
                        break;
                    //5%暴击
                    case "Crit5":
                        int crit5 = (erTree.SubUnit.UnitData.Crit / Fix64.DECIMAL_DOT_05).int_value;
                        finalValue = finalValue / 100 * crit5;
                        break;
                    //攻击力
                    case "Attack":
                        finalValue = finalValue / 100 * erTree.SubUnit.UnitData.Attack;
                        break;
                }

                // Unlike the int path, the factor is not truncated here.
                if (extKeyValue > 0)
                {
                    finalValue *= extKeyValue;
                }

                if (key == "ReleaseTime")
                {
                    // ReleaseTime is stored as FrameTimer.FixedTime plus the offset, so it is a
                    // point in battle time, not a duration.
                    finalValue += battleField.FrameTimer.FixedTime;
                }

                Fix64 addValue = finalValue;
                if (IsAdd)
                {
                    addValue += data.QueryFix64(key);
                }

                // The cap applies after the stored value is added: stored 80 plus 30 with a limit
                // of 100 stores 100.
                if (FloatLimitValue > 0 && addValue > FloatLimitValue)
                {
                    addValue = FloatLimitValue;
                }
                data.SetFix64(key, addValue);
            }

            return true;
        }

        #endregion 方法 end
    }
}
