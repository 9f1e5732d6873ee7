/*
 * Resolves skill parts from names in the ETHotfix namespace by reflection: selectors are built
 * fresh, triggers come from a per-name cache, and NP nodes are read from JSON by their "Class"
 * field. Loading the class also registers an extra shared-value handler with SharedValueHelper.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using NPBehave;

namespace ETHotfix
{
    /// <summary>
    /// 引擎组装技能用：筛选类型、触发器类名、按类名读NP节点和共享值
    /// </summary>
    public static class SkillLookup
    {
        /// <summary>
        /// Caches by class name, including a null for names that resolve to no type, so a failed
        /// lookup is not retried.
        /// </summary>
        private static readonly Dictionary<string, ATrigger> triggers = new Dictionary<string, ATrigger>();

        /// <summary>
        /// Runs once before the first use of SkillLookup, so the handler is registered before any
        /// lookup happens.
        /// </summary>
        static SkillLookup()
        {
            SharedValueHelper.Register(new AdditionalSharedValueHandle());
        }

        /// <summary>
        /// SelectorType => XxxSelector，没有的类型返回null
        /// </summary>
        public static ASelector GetSelector(string selectorType)
        {
            // A name without an assembly is searched only in the calling assembly and the core
            // library. Example: "Xxx" resolves ETHotfix.XxxSelector.
            Type type = Type.GetType($"ETHotfix.{selectorType}Selector");
            return type == null ? null : (ASelector)Activator.CreateInstance(type);
        }

        /// <summary>
        /// 触发器共用一个实例，非即时的每个技能新建一个
        /// </summary>
        public static ATrigger GetTrigger(string className)
        {
            if (!triggers.TryGetValue(className, out ATrigger trigger))
            {
                Type type = Type.GetType($"ETHotfix.{className}");
                trigger = type == null ? null : (ATrigger)Activator.CreateInstance(type);
                triggers[className] = trigger;
            }
            // When GetObj returns null, the cached instance itself is handed out.
            return trigger?.GetObj() ?? trigger;
        }

        /// <summary>
        /// {"Class": "NPSetValue", 字段...}
        /// </summary>
        public static object FromJson(JObject json)
        {
            // The "Class" value names the target type; Newtonsoft maps the remaining fields onto
            // its members.
            return json.ToObject(Type.GetType($"ETHotfix.{json.Value<string>("Class")}"));
        }
    }
}
