/*
 * Base for skill target selectors. A subclass implements SelectTargets to gather candidate unit
 * ids for a release, and usually hands them to DealTargets, which filters them by scope, area and
 * target limit. DealTargets consumes its input array by disposing it and returns a new one, so
 * callers keep only the returned value. For releases other than the skill's own release id, every
 * unit kept is also pushed back from the release position.
 */
using System;
using ETModel;

namespace ETHotfix
{
    public abstract class ASelector
    {
        #region 接口
        /// <summary>
        /// 筛选目标
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public abstract LongArray SelectTargets(SkillData data, long releaseID);

        #endregion

        #region 基础
        /// <summary>
        /// 适配筛选后的目标
        /// </summary>
        /// <param name="array"></param>
        protected virtual LongArray DealTargets(LongArray array, SkillData data, long releaseID)
        {
            if (array == null)
                return null;
            // Sized to the candidate count, which is the most that can be kept.
            LongArray selected = LongArray.Create(array.Length);
            var release = data.BattleField.SkillRelease.Get(releaseID);
            // Hit-back below is applied only when releaseID differs from the skill's own release
            // id.
            var isRealSkill = data.ReleaseID == releaseID;
            var pos = release.Query<Fix3>("Position");
            var target = 0;
            // Zero or negative SkillCount means no limit beyond the candidate count; e.g.
            // SkillCount 2 with 5 candidates, 3 of them in area, keeps the first 2 in area.
            var maxTarget = data.SkillCount > 0 ? data.SkillCount : array.Length;
            var skillScope = data.Config.SkillScope;
            // A single-target skill turns any scope ordered before Quarter_Down_0 into Single, so
            // it keeps one unit at most.
            if (data.IsSingleSkill && skillScope < SkillScope.Quarter_Down_0)
            {
                skillScope = SkillScope.Single;
            }
            // Shoot skills pass a zero range here, so they never push targets back.
            var hitBackRange = data.Config.SkillType != SkillType.Shoot ? data.Config.RangeHitBack : Fix64.zero;
            var selectDieTarget = data.Other.QueryBoolean("SelectDieTarget", false); 

            // 检查锁定
            switch (skillScope)
            {
                // Single and Line keep the first candidate not rejected by CheckUnitDisable and
                // then stop, with no area test.
                case SkillScope.Single:
                case SkillScope.Line:
                    for (int i = 0; i < array.Length; i++)
                    {
                        var sub = data.BattleField.GetUnit(array[i]);
                        if (SingleComponent<SkillHelper>.Instance.CheckUnitDisable(data, sub, true)) continue;
                        if (!isRealSkill)
                        {
                            SingleComponent<SkillHelper>.Instance.DoHitBack(hitBackRange, pos, sub, data.UnitIID);
                        }
                        selected.Add(array[i]);
                        target++;
                        break;
                    }
                    break;
                default:
                    // Other scopes walk candidates in order. They drop missing units, dead units
                    // unless SelectDieTarget is set, units outside the area and disabled ones,
                    // until maxTarget units are kept.
                    for (int i = 0; i < array.Length; i++)
                    {
                        var sub = data.BattleField.GetUnit(array[i]);
                        if (sub == null) continue;
                        if (!selectDieTarget)
                        {
                            if (sub.IsDie)
                                continue;
                        }
                        var isInArea = SingleComponent<SkillHelper>.Instance.CheckInUnitArea(data.Config.SkillScope, data.Area, pos, sub, data.Forward, true);
                        if (SingleComponent<SkillHelper>.Instance.CheckUnitDisable(data, sub, isInArea)) continue;
                        if (isInArea)
                        {
                            selected.Add(array[i]);
                            if (!isRealSkill && isInArea)
                            {
                                SingleComponent<SkillHelper>.Instance.DoHitBack(hitBackRange, pos, sub, data.UnitIID);
                            }
                        }
                        else
                        {
                            continue;
                        }

                        if (isInArea)
                        {
                            maxTarget--;
                            target++;
                            if (maxTarget <= 0)
                                break;
                        }
                    }
                    break;
            }
            // The input array is released here, so callers must not use it after this call.
            array.Dispose();
            return selected;
        }
        #endregion
    }
}
