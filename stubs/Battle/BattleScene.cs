// Stand-in for the battle engine: builds a battlefield and one skill from a JSON scene, then
// initialises the trigger, checks it, releases the skill and publishes the scene's events.
using System.Collections.Generic;
using System.Linq;
using ETModel;
using Newtonsoft.Json.Linq;
using NPBehave;

namespace ETHotfix
{
    public class BattleScene
    {
        private readonly JObject json;

        public BaseBattleField Field { get; }
        public SkillData Skill { get; }

        public BattleScene(string text)
        {
            this.json = JObject.Parse(text);
            this.Field = new BaseBattleField(this.json.Value<int>("Seed"));
            this.Field.FrameTimer.FixedTime = this.json["Time"]?.ToObject<Fix64>() ?? Fix64.zero;
            Dictionary<int, BattleTeam> teams = new Dictionary<int, BattleTeam>();
            foreach (JObject u in this.json["Units"])
            {
                SubUnit unit = u.ToObject<SubUnit>();
                int teamId = u.Value<int>("Team");
                if (!teams.TryGetValue(teamId, out BattleTeam team))
                {
                    teams[teamId] = team = new BattleTeam();
                }
                team.Units.Add(unit);
                unit.TeamData = team;
                unit.BattleField = this.Field;
                this.Field.Units[unit.Id] = unit;
            }
            this.Field.BattleUnit.RefreshDieUnits();

            JObject s = (JObject)this.json["Skill"];
            this.Skill = s.ToObject<SkillData>();
            this.Skill.Init(this.Field, this.Field.GetUnit(s.Value<long>("Unit")),
                SkillLookup.GetSelector(s.Value<string>("Selector")), SkillLookup.GetTrigger(s.Value<string>("Trigger")));
            foreach (JObject n in s["Nodes"] ?? new JArray())
            {
                NPImpactData node = (NPImpactData)SkillLookup.FromJson(n);
                node.Init(this.Skill.Tree);
                this.Skill.Nodes.Add(node);
            }
            // 节点的共享值写入黑板，其它值直接Set
            foreach (JProperty p in ((JObject)s["Blackboard"])?.Properties() ?? Enumerable.Empty<JProperty>())
            {
                if (p.Value is JObject shared)
                {
                    SharedValueHelper.SetTargetBlackboard((ASharedValue)SkillLookup.FromJson(shared), this.Skill.Tree.Blackboard, p.Name);
                }
                else
                {
                    this.Skill.Tree.Blackboard.Set(p.Name, (dynamic)((JValue)p.Value).Value);
                }
            }
        }

        public DData Run()
        {
            DData report = new DData();
            this.Skill.Trigger.Init(this.Skill);
            bool ok = this.Skill.Trigger.Trigger(this.Skill, true);
            report.Set("CDPercent", this.Skill.CDPercent);
            report.Set("Trigger", ok);
            if (ok)
            {
                this.Skill.ReleaseSkill(this.Skill.Unit.Position, false, true);
            }
            foreach (JObject e in this.json["Events"] ?? new JArray())
            {
                if (e["Time"] != null)
                {
                    this.Field.FrameTimer.FixedTime = e["Time"].ToObject<Fix64>();
                }
                object[] args = e["Args"].Select(a => a.ToString() == "skill" ? this.Skill : ((JValue)a).Value).ToArray();
                this.Skill.Publish(e.Value<string>("Name"), args);
            }

            DData releases = new DData();
            foreach (KeyValuePair<long, DData> pair in this.Field.SkillRelease)
            {
                releases.Set(pair.Key.ToString(), Copy(pair.Value));
            }
            report.Set("Releases", releases);
            report.Set("Tree", this.Skill.Tree.DData);
            report.Set("Units", this.Units());
            // 动作播完
            foreach (SubUnit unit in this.Field.Units.Values)
            {
                unit.FinishState();
            }
            report.Set("UnitsAfterAnim", this.Units());

            DData blackboard = new DData();
            foreach (KeyValuePair<string, ASharedValue> pair in this.Skill.Tree.Blackboard.Values)
            {
                blackboard.Set(pair.Key, ((dynamic)pair.Value).Value);
            }
            report.Set("Blackboard", blackboard);
            if (this.json["Compare"] is JArray keys)
            {
                dynamic a = this.Skill.Tree.Blackboard.Values[(string)keys[0]];
                dynamic b = this.Skill.Tree.Blackboard.Values[(string)keys[1]];
                report.Set("Compare", new DData("==", a == b, "<", a < b, ">", a > b));
            }
            return report;
        }

        private DData Units()
        {
            DData units = new DData();
            foreach (SubUnit u in this.Field.Units.Values)
            {
                units.Set(u.Id.ToString(), new DData("Position", u.Position, "Site", u.UnitData.Site, "State", u.State.ToString(),
                    "CustomAI", u.IsCustomAI, "CantSelect", u.CantSelect, "InRelive", u.InRelive,
                    "Protect", u.UnitData.Ability.GetAbility(AbilityTag.ProtectedObjectID).Value.internal_value, "Battle", Copy(u.BattleData)));
            }
            return units;
        }

        // 去掉引擎对象
        private static DData Copy(DData data)
        {
            DData copy = new DData();
            foreach (KeyValuePair<string, object> pair in data)
            {
                if (!(pair.Value is SkillData))
                {
                    copy.Set(pair.Key, pair.Value);
                }
            }
            return copy;
        }
    }
}
