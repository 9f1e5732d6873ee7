/*
 * Trigger subclass whose Init does nothing with the given skill data.
 */
using ETModel;

namespace ETHotfix
{
    /// <summary>
    /// 通用触发：只做基础校验
    /// </summary>
    public class CommonTrigger : ATrigger
    {
        public override void Init(SkillData data)
        {
        }
    }
}
