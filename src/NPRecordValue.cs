/*
 * Behaviour-tree node that computes a number for the skill's runtime tree and stores it in the
 * tree's DData under the key named by Type. DoArray works out how many targets the run covers,
 * clears the stored value unless IsAdd is set, and picks which unit or units to pass to DoTarget.
 * Execute derives a raw value from the ValueType source, scales it by an optional unit attribute,
 * the target count, Percent and IsPercent, and then adds it through SetValue. GetData chooses
 * where the value lives, and SetValue chooses whether it is overwritten, stored as an int or
 * added.
 */
using ETModel;
using NPBehave;
using System;

namespace ETHotfix
{
    [Serializable]
    [NodeMenuLabel("6_数据/记录值")]
    public class NPRecordValue : NPImpactData
    {
        #region 字段

        /// <summary>
        /// Type is also the DData key the result is written to; RecordBuffId is stored as an int,
        /// and RecordShootPos stores a Fix3 position instead of a number.
        /// </summary>
        [Popup(new string[] { "RecordBuffId", "RecordBuffValue", "RecordDamageValue", "RecordCureValue", "RecordShootPos" },
        new string[] { "BuffId", "Buff", "伤害", "治疗", "发射位置" })]
        [CustomLabel("类型")]
        public string Type = "RecordBuffValue";

        /// <summary>
        /// Entries 1 to 10 are compared against RecordValueType in Execute's switch, while any
        /// value above 99000 (RealValueType.MainMaxHp) is read through UnitHelper.GetRealValue
        /// instead.
        /// </summary>
        [Popup(new int[] { 1, 99001, 99002, 99006, 99007, 99083, 2, 3, 4, 5, 6, 7, 8, 9, 10 },
        new string[] { "释放者对目标伤害", "总血量", "攻击", "物防", "魔防", "暴击", "剩余护盾值", "技能造成伤害", "累计值", "溢出治疗值", "层数护盾", "Buff层数", "属性值", "减免值", "发射偏移" })]
        [CustomLabel("值类型")]
        public int ValueType = 1;

        [Conditional("ShowValue", BoolTest.ShowIfTrue)]
        [CustomLabel("值")]
        public float Value;

        [Conditional("ShowIntValue", BoolTest.ShowIfTrue)]
        [CustomLabel("值")]
        public int IntValue;

        [Conditional("ShowStrValue", BoolTest.ShowIfTrue)]
        [CustomLabel("键值")]
        public string StrValue;

        /// <summary>
        /// Zero means no scaling; otherwise the result is multiplied by Percent/100, so 50 halves
        /// it.
        /// </summary>
        [CustomLabel("值比例")]
        public float Percent;

        [CustomLabel("读取玩家属性")]
        public bool IsPlayerFeature;

        [Conditional("IsFeature", BoolTest.ShowIfTrue)]
        [Popup(new string[] { "", "HpHigh50" },
        new string[] { "无", "血量高于50%" })]
        [CustomLabel("属性条件")]
        public string FeatureCond = "";

        [Conditional("IsFeature", BoolTest.ShowIfTrue)]
        [CustomLabel("是否目标属性")]
        public bool IsTargetAttr;

        /// <summary>
        /// If set, the attribute factor is applied as 1 + attribute, so the value is raised by it;
        /// if not, the value is multiplied by the attribute alone.
        /// </summary>
        [Conditional("IsFeature", BoolTest.ShowIfTrue)]
        [CustomLabel("是否追加比例")]
        public bool IsAttrExPercent;

        [Conditional("IsFeature", BoolTest.ShowIfTrue)]
        [CustomLabel("属性Key")]
        public string FeatureKey;

        /// <summary>
        /// When greater than zero, the attribute is divided by this and floored to a whole number
        /// before FeaturePercent applies.
        /// </summary>
        [Conditional("IsFeature", BoolTest.ShowIfTrue)]
        [CustomLabel("属性转化比例/")]
        public float FeatureTimes;

        [Conditional("IsFeature", BoolTest.ShowIfTrue)]
        [CustomLabel("属性比例*")]
        public float FeaturePercent;

        [CustomLabel("是否百分比")]
        public bool IsPercent;

        [CustomLabel("是否叠加")]
        public bool IsAdd;

        [CustomLabel("是否所有目标")]
        public bool IsAll;

        /// <summary>
        /// Divides each target's value by the target count found in DoArray, so a shared total is
        /// split evenly across the targets.
        /// </summary>
        [CustomLabel("是否平分目标")]
        public bool IsAverage;

        [CustomLabel("是否包含死亡")]
        public bool IsContainDie;

        [CustomLabel("是否释放者")]
        public bool IsSelf;

        //目标数量
        private int m_TargetNum;

        //展示值
        public bool ShowValue { get { return ValueType == (int)RecordValueType.Value; } }
        /// <summary>
        /// The Conditional attributes above look these properties up by name to decide which value
        /// field the editor shows for the current ValueType.
        /// </summary>
        public bool ShowIntValue { get { return ValueType == (int)RecordValueType.SubValue || ValueType == (int)RecordValueType.FeaturePercent; } }
        public bool ShowStrValue { get { return ValueType == (int)RecordValueType.FeaturePercent; } }
        public bool IsFeature { get { return IsPlayerFeature; } }

        #endregion 字段 end

        #region 方法

        //多目标
        public async override ETTask<bool> DoArray(BaseBattleField battleField, long releaseID, LongArray targetIds)
        {
            ETRuntimeTree erTree = OwnerRuntimeTree as ETRuntimeTree;
            // m_TargetNum is kept on the node so Execute can divide by it when IsAverage is set;
            // it stays 1 when the tree aims at a single ImpactTarget or the list is empty.
            m_TargetNum = 1;
            if (!erTree.DData.QueryBoolean("ImpactTarget") && targetIds != null && targetIds.Count > 0)
            {
                m_TargetNum = targetIds.Count;
            }

            // Without IsAdd the key is reset to 0 at the start of every run, so Execute's
            // additions sum only this run's targets; with IsAdd, totals from earlier runs are
            // kept.
            if (!IsAdd)
            {
                //非叠加去掉之前的数据
                SetValue(GetData(battleField, releaseID), 0, true);
            }

            //哪个目标的值
            if (IsSelf)
            {
                // The order sets priority: IsSelf beats ImpactTarget, which beats the target list,
                // and both IsSelf and ImpactTarget process one unit even when a list is given.
                return await DoTarget(battleField, releaseID, erTree.SubUnit);
            }
            else if (erTree.DData.QueryBoolean("ImpactTarget"))
            {
                return await DoTarget(battleField, releaseID, battleField.GetUnit(erTree.DData.QueryLong("Target"), isSelectAvatar: false));
            }
            else if (targetIds == null || targetIds.Count == 0)
            {
                return true;
            }
            else if (IsAll)
            {
                // With IsAll every listed unit is processed in order; the first failure returns
                // false, and the units after it are skipped.
                for (int i = 0; i < targetIds.Count; i++)
                {
                    if (!await DoTarget(battleField, releaseID, battleField.GetUnit(targetIds[i], isSelectAvatar: false)))
                    {
                        return false;
                    }
                }
                return true;
            }

            // Without IsAll only the first listed unit is used.
            SubUnit subUnit = battleField.GetUnit(targetIds[0], isSelectAvatar: false);
            return await DoTarget(battleField, releaseID, subUnit);
        }

        public async override ETTask<bool> Execute(BaseBattleField battleField, long releaseID, SubUnit target)
        {
            if (UnAvailable)
            {
                return false;
            }

            if (target == null)
            {
                return true;
            }

            DData data = GetData(battleField, releaseID);
            if (data == null)
            {
                return true;
            }

            #region 过滤规则

            //是否包括死亡
            if (!IsContainDie && target.IsDie)
            {
                return true;
            }

            #endregion 过滤规则 end

            ETRuntimeTree erTree = OwnerRuntimeTree as ETRuntimeTree;
            Fix64 extKeyValue = Fix64.zero;
            // Optional attribute factor: FeatureKey is read from the target (IsTargetAttr) or the
            // releaser, floored by FeatureTimes and scaled by FeaturePercent. Example: attribute
            // 250, FeatureTimes 100 and FeaturePercent 50 give floor(2.5) = 2, then 2 * 0.5 = 1.
            if (IsFeature)
            {
                bool isCond = true;
                SubUnit featureTarget = IsTargetAttr ? target : erTree.SubUnit;
                // With HpHigh50 the factor stays zero unless the chosen unit is above half health;
                // any other FeatureCond leaves the condition true.
                if (FeatureCond == "HpHigh50")
                {
                    //高于血量
                    isCond = featureTarget.HpPercent > 0.5f;
                }

                if (isCond)
                {
                    // A unit without BattleData reads as zero, which leaves the factor unused
                    // later.
                    Fix64 extValue = featureTarget.BattleData?.QueryFix64(FeatureKey) ?? Fix64.zero;
                    //转化比例
                    extValue = FeatureTimes > 0 ? Fix64.Floor(extValue / FeatureTimes).int_value : extValue;
                    //属性比例
                    if (extValue > 0 && FeaturePercent > 0)
                    {
                        extValue *= FeaturePercent / Fix64.hundred;
                    }

                    extKeyValue = extValue;
                }
            }

            Fix64 realValue = Fix64.zero;
            //是否自定义属性
            int averageNum = IsAverage ? m_TargetNum : 1;
            // ValueType above MainMaxHp (99000) skips the switch and asks UnitHelper, so popup
            // entries from 99001 take this path.
            if (ValueType > (int)RealValueType.MainMaxHp)
            {
                //主角自定义属性
                realValue = SingleComponent<UnitHelper>.Instance.GetRealValue(target.UnitData, ValueType);
            }
            else
            {
                switch (ValueType)
                {
                    //伤害
                    case (int)RecordValueType.Damage:
                        // This is the releaser's damage figure against this target, not a value
                        // held by the target itself.
                        realValue = erTree.SubUnit.GetDamageEx(target.Id);
                        break;

                    //总护盾值
                    case (int)RecordValueType.ShieldTotal:
                        realValue = target.UnitData.Shield.TotalRemainShield;
                        break;

                    //技能主伤害
                    case (int)RecordValueType.MainDamage:
                        // Reads CauseSkillDamage from the skill release, or 0 when releaseID has
                        // no release data; NPSetValue can write that key into the same release
                        // data.
                        DData releaseData = battleField.SkillRelease.Get(releaseID);
                        realValue = releaseData?.QueryInt("CauseSkillDamage") ?? 0;
                        break;

                    //自定义值
                    case (int)RecordValueType.Value:
                        realValue = Value;
                        break;

                    //治疗值
                    case (int)RecordValueType.OverCure:
                        // Read from the tree's DData, so it holds whatever was last stored under
                        // OverCure there, not a value taken from the target.
                        realValue = erTree.DData.QueryInt("OverCure");
                        break;

                    //层数
                    case (int)RecordValueType.Floor:
                        realValue = target.UnitData.Floor;
                        if (Type == "RecordBuffId")
                        {
                            realValue += 322;
                        }

                        break;

                    //数值
                    case (int)RecordValueType.SubValue:
                        // IntValue is a buff id here; the result is that buff's RefCount, or zero
                        // when the target lacks the buff.
                        BuffData buffData = target.BuffComponent.GetBuff(IntValue);
                        //buff层数
                        realValue = buffData != null ? buffData.RefCounter.RefCount : Fix64.zero;
                        break;

                    //属性百分比
                    case (int)RecordValueType.FeaturePercent:
                        if (target.BattleData == null)
                        {
                            realValue = Fix64.zero;
                        }
                        //直接值
                        else if (!SingleComponent<GlobalAttrHelper>.Instance.ExistKey(StrValue))
                        {
                            // A StrValue unknown to GlobalAttrHelper is read straight from the
                            // target's BattleData.
                            realValue = target.BattleData.QueryFix64(StrValue);
                        }
                        //属性/100或者属性
                        else
                        {
                            // Known keys are read from the attribute group keyed by BuildKey(100,
                            // IntValue) and multiplied by 100 unless AttrConfig marks them
                            // IsValue. A missing config counts as not IsValue, and a missing
                            // Groups or group yields zero through the null-conditional chain.
                            AttrConfig attrConfig = AttrConfigCategory.Instance.GetConfig(StrValue);
                            bool isValue = attrConfig != null && attrConfig.IsValue;
                            long attrKey = AttrType.BuildKey(100, IntValue);
                            Fix64 rate = isValue ? Fix64.one : Fix64.hundred;
                            realValue = target.BattleData.Groups?.GetGroup(attrKey)?.GetValue(StrValue) * rate ?? Fix64.zero;
                        }

                        break;

                    //减免值
                    case (int)RecordValueType.ReduceValue:
                        realValue = erTree.DData.QueryFix64("ReduceValue");
                        break;

                    case (int)RecordValueType.ArrowOffset:
                        // RecordShootPos stores the target's position plus its arrow offset and
                        // returns early, skipping all scaling and SetValue; any other Type leaves
                        // realValue at zero, so only zero is added.
                        if (Type == "RecordShootPos")
                        {
                            //发射位置
                            Fix3 pos = target.Position + target.UnitData.ArrowOffset;
                            data.Set(Type, pos);
                            return true;
                        }

                        break;
                }
            }

            //任意额外属性增加后的比例
            if (extKeyValue > 0)
            {
                //实际为额外属性 + 1
                realValue *= (IsAttrExPercent ? Fix64.one : Fix64.zero) + extKeyValue;
            }

            // Scaling runs in this order: attribute factor, target split, Percent, then IsPercent.
            // Example: Value 200 with 4 targets and IsAverage gives 50, Percent 50 gives 25, and
            // IsPercent gives 2500.
            realValue /= averageNum;
            if (Percent != 0)
            {
                realValue *= Percent / 100f;
            }

            if (IsPercent)
            {
                realValue *= Fix64.hundred;
            }

            // Added rather than set, so with IsAll every processed target contributes to the same
            // key.
            SetValue(data, realValue, false);
            return true;
        }

        /// <summary>
        /// RecordBuffId is always overwritten with the truncated int, even when adding; other types
        /// are set when isInit is true and added through AddFix64 otherwise. A null DData is
        /// ignored.
        /// </summary>
        private void SetValue(DData data, Fix64 value, bool isInit)
        {
            if (data == null)
            {
                return;
            }

            if (Type == "RecordBuffId")
            {
                data.SetInt(Type, value.int_value);
                return;
            }

            if (isInit)
            {
                data.SetFix64(Type, value);
                return;
            }

            data.AddFix64(Type, value);
        }

        /// <summary>
        /// Every Type falls to the default branch, so this returns RuntimeTree.DData.
        /// </summary>
        private DData GetData(BaseBattleField battleField, long releaseID)
        {
            DData data = null;
            switch (Type)
            {
                default:
                    data = RuntimeTree.DData;
                    break;
            }

            return data;
        }

        #endregion 方法 end
    }

    ///主角自定义属性Id与技能表ValueType一致, 具体参考UnitHelper.GetRealValue
    public enum RealValueType
    {
        //常规
        Damage = 1, //伤害

        //主角
        MainMaxHp = 99000, //主角需要types>99000

        /// <summary>
        /// Only values above MainMaxHp go to UnitHelper from Execute; these constants match the
        /// 99001 to 99007 entries of the ValueType popup.
        /// </summary>
        MainCurrHp = 99001, //当前血量
        MainAttack = 99002, //攻击
        MainArmor = 99006, //物防
        MainResistance = 99007, //魔防
    }

    ///0加1才是策划配置
    public enum RecordValueType
    {
        //常规
        Damage = 1, //释放者对目标伤害

        /// <summary>
        /// These integers are what ValueType stores and what Execute's switch compares against, so
        /// renumbering them changes the meaning of saved nodes.
        /// </summary>
        ShieldTotal = 2, //总护盾值（code：Attr_Shield）
        MainDamage = 3, //技能主伤害

        //自定义
        Value = 4, //给非特殊属性设置固定值
        OverCure = 5, //溢出治疗值
        Floor = 6, //模型层数

        //用于记录Buff念力层数
        SubValue = 7, //buff层数

        //用于获取Buff等属性值
        FeaturePercent = 8, //属性值

        ReduceValue = 9, //减免值

        //自定义状态值，用于子弹创建启动时记录发射点位，如bullet_102322
        ArrowOffset = 10, //发射偏移
    }
}
