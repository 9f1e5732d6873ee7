/*
 * Exercises the battle skill code by loading the example scenes under examples/Battle, rewriting
 * their events, skill and config into variants, running each BattleScene and comparing fields of
 * the returned report DData. Scene builds each variant from scene.json, and Nodes builds
 * behaviour-tree node JSON for it. Q, Release and Targets flatten report values into comma-joined
 * strings, so one Assert.Equal checks many values at once. Trigger calls a skill's trigger again
 * on a scene that has already run, which lets a test watch counters that build up across calls.
 * Each test builds fresh scenes, except where one scene object is run or triggered more than once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ETHotfix;
using ETModel;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class BattleTests
    {
        private static string Read(string name)
        {
            // Climbs four levels from the test output directory to the folder that holds examples,
            // so the files are found only while the build output keeps that depth.
            return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "../../../../examples/Battle", name));
        }

        // 示例场景换技能，事件写作 名[参数];  1施放者 2,7护卫 8死 9死召唤物 | 敌3,4,5近 6远
        private static BattleScene Scene(string selector = "Self", string config = "", string events = "", string nodes = "", string trigger = "CommonTrigger")
        {
            JObject scene = JObject.Parse(Read("scene.json"));
            // Variants carry no Compare section; only ExampleScenes, which runs the unchanged
            // file, reads Compare from the report.
            scene.Remove("Compare");
            // Turns each "Name[args]rest;" into an event object, and any text after the closing
            // bracket becomes extra properties: "BattleUnitCheck[3,2,'Check_Hited'],'Time':31"
            // becomes {'Name':'BattleUnitCheck','Args':[3,2,'Check_Hited'],'Time':31}. An empty
            // events string leaves an empty array.
            scene["Events"] = JArray.Parse("[" + Regex.Replace(events, @"(\w+)(\[[^\]]*\])([^;]*);?", "{'Name':'$1','Args':$2$3},") + "]");
            // The skill is fixed to unit 1, area 5 and config id 1001, matching the _1001 suffix
            // of battle-data keys such as SkillTimes_1001; the config text is inserted after
            // IsEnemy 1, so callers repeat IsEnemy in it to set 0.
            scene["Skill"] = JObject.Parse("{'Unit':1,'Area':5,'Trigger':'" + trigger + "','Selector':'" + selector + "','Nodes':[" + nodes
                + "],'Config':{'Id':1001,'SkillScope':'Circle','IsEnemy':1" + config + "}}");
            return new BattleScene(scene.ToString());
        }

        /// <summary>
        /// Reads each comma-separated key with QueryString and joins the results in key order, e.g.
        /// keys "Ratio,Aim,Count" on the example blackboard give "1.5,(1, 0, 2.5)," with an empty
        /// last field.
        /// </summary>
        private static string Q(DData data, string keys)
        {
            return string.Join(",", Array.ConvertAll(keys.Split(','), k => data.QueryString(k)));
        }

        /// <summary>
        /// Releases is keyed by the release number as a string, so release 2 is read with key "2".
        /// </summary>
        private static DData Release(DData report, int id = 1)
        {
            return report.QueryData("Releases").QueryData(id.ToString());
        }

        /// <summary>
        /// A release with an empty target list yields an empty string, which is what the None
        /// selector case expects.
        /// </summary>
        private static string Targets(DData report, int id = 1)
        {
            return string.Join(",", Release(report, id).Query<List<long>>("Targets"));
        }

        /// <summary>
        /// Calls the skill's trigger directly, outside Run, so a test sees the counters that the
        /// previous Run or call left on the same scene.
        /// </summary>
        private static bool Trigger(BattleScene s)
        {
            return s.Skill.Trigger.Trigger(s.Skill, true);
        }

        /// <summary>
        /// Wraps each field list in a node object of the given class: Nodes("NPSetInSkill",
        /// "'IsSet':1", "'IsSet':0") gives
        /// {'Class':'NPSetInSkill','IsSet':1},{'Class':'NPSetInSkill','IsSet':0}.
        /// </summary>
        private static string Nodes(string type, params string[] fields)
        {
            return string.Join(",", Array.ConvertAll(fields, f => $"{{'Class':'{type}',{f}}}"));
        }

        [Fact]
        public void ExampleScenes()
        {
            DData report = new BattleScene(Read("scene.json")).Run();
            // The unchanged example triggers and hits enemies 3 and 4; unit 3 is expected in
            // Attack during the skill and back in Idle in the after-animation snapshot.
            Assert.Equal("True,3,4", Q(report, "Trigger") + "," + Targets(report));
            DData unit = report.QueryData("Units").QueryData("3");
            Assert.Equal("Attack,atk_02,Idle", Q(unit, "State") + "," + Q(unit.QueryData("Battle"), "Motion_Attack") + "," + Q(report.QueryData("UnitsAfterAnim").QueryData("3"), "State"));
            Assert.Equal("1.5,(1, 0, 2.5),,True", Q(report.QueryData("Blackboard"), "Ratio,Aim,Count") + "," + Q(report.QueryData("Compare"), "<"));
            Assert.False(new BattleScene(Read("scene_cd.json")).Run().QueryBoolean("Trigger"));
        }

        [Fact]
        public void Selectors()
        {
            BattleScene common = Scene("Common");
            // With SkillCount 2 the Common selector is expected to give 3,4, while the fresh
            // Common scene in the same assert gives 3,4,5.
            common.Skill.SkillCount = 2;
            // Expected order: Common with count 2, Common with the default count, Self gives the
            // caster 1, None gives nothing, and DieUnit on the own side with SelectDieTarget gives
            // the dead unit 8.
            Assert.Equal("3,4|3,4,5|1||8", string.Join("|", Targets(common.Run()), Targets(Scene("Common").Run()), Targets(Scene().Run()), Targets(Scene("None").Run()),
                Targets(Scene("DieUnit", ",'IsEnemy':0,'Other':{'SelectDieTarget':1}").Run())));
            // 单体技能：近处死掉的敌人3不选，除非SelectDieTarget
            string single = "";
            foreach (string config in new[] { "", ",'Other':{'SelectDieTarget':1}" })
            {
                BattleScene scene = Scene("Common", config);
                scene.Skill.IsSingleSkill = true;
                scene.Field.GetUnit(3).UnitData.Hp = 0;
                // Both runs append without a separator, so "43" means enemy 4 without the flag and
                // the dead enemy 3 with it.
                single += Targets(scene.Run());
            }
            Assert.Equal("43", single);
            BattleScene protect = Scene("Protect");
            Assert.Equal("7", Targets(protect.Run()));
            // The selector stores the chosen guard in the caster's ProtectedObjectID, compared
            // here raw through internal_value, the way FoundationTests shows Fix64.New(long)
            // keeping ids.
            Assert.Equal(7, protect.Skill.Unit.UnitData.Ability.GetAbility(AbilityTag.ProtectedObjectID).Value.internal_value);
            protect = Scene("Protect");
            // A guard already stored in that ability is expected to win: preset to 2, the selector
            // returns 2 instead of 7.
            protect.Skill.Unit.UnitData.Ability.GetAbility(AbilityTag.ProtectedObjectID).SetValue(Fix64.New(2L));
            Assert.Equal("2", Targets(protect.Run()));
        }

        [Fact]
        public void TriggerBaseChecks()
        {
            // The null entry is the control and must trigger; every other action sets one refusing
            // condition on a fresh scene, so a failing case points at that single check. Each
            // scene has CoolTime 5, TriggerArea 2 and SkillTimes_1001 set to 1.
            foreach (Action<SkillData> refuse in new Action<SkillData>[] { null, s => s.IsRelease = true, s => s.Unit.BattleData.CantRelease = 1,
                s => s.Unit.BuffComponent = new BuffComponent { UnableSkill = true }, s => s.Config.SkillReleaseType = SkillReleaseType.DefaultSkill,
                s => s.Unit.BattleData.Set("SkillOff_1001", 1), s => s.Unit.BattleData.Set("SkillMax_1001", 1), s => s.LastReleaseTime = 18, s => s.InSummon = true,
                s => s.Config.TriggerArea = 1, s => s.Other.Set("CommonProp", 0.001), s => s.Unit.BattleData.Set("InAttack", 1), s => s.SkillComponent.SetInSkill(true) })
            {
                BattleScene scene = Scene(config: ",'CoolTime':5,'TriggerArea':2");
                scene.Skill.Unit.BattleData.Set("SkillTimes_1001", 1);
                refuse?.Invoke(scene.Skill);
                Assert.Equal(refuse == null, scene.Run().QueryBoolean("Trigger"));
            }
            // 第3次保底
            BattleScene prop = Scene(config: ",'Other':{'CommonProp':0.001,'CommonPropGuaranteed':3}");
            // Trace: CommonProp 0.001 misses on the Run and on the next call, leaving
            // CommonProp_1001 at 2; the third attempt triggers and the counter is back to 0.
            Assert.Equal("False,False,2,True,0", prop.Run().QueryBoolean("Trigger") + "," + Trigger(prop) + "," + prop.Skill.Unit.BattleData.QueryInt("CommonProp_1001")
                + "," + Trigger(prop) + "," + prop.Skill.Unit.BattleData.QueryInt("CommonProp_1001"));

            BattleScene air = Scene(trigger: "AirSiteTrigger"), atk = Scene(config: ",'TriggerValue':3", trigger: "AtkCountTrigger");
            // AirSiteTrigger is expected to refuse until the caster's Site is set to 2.
            Assert.False(air.Run().QueryBoolean("Trigger"));
            air.Skill.Unit.UnitData.Site = 2;
            Assert.True(Trigger(air) && atk.Run().QueryBoolean("Trigger"));
            // With TriggerValue 3 the expectation is a fire only when the count divides by 3; the
            // C# remainder keeps the sign, so -3 % 3 is 0 and fires, while -2 % 3 is -2 and does
            // not.
            foreach (int n in new[] { 4, -3, -2 })
            {
                atk.Skill.Unit.BattleData.Set("AtkNums", n);
                Assert.Equal(n % 3 == 0, Trigger(atk));
            }
        }

        [Fact]
        public void AfterSummonAfterUnitInitTriggers()
        {
            // Two events of each kind are sent; the expected tree Target is the unit named in the
            // second event, 9 and then 2, and each case has its own expected release Position.
            DData summon = Scene(config: ",'IsEnemy':0", events: "AfterSummon[1,2];AfterSummon[1,9]", trigger: "AfterSummonTrigger").Run();
            DData init = Scene(config: ",'IsEnemy':0", events: "AfterUnitInit[4];AfterUnitInit[2]", trigger: "AfterUnitInitTrigger").Run();
            Assert.Equal("9,(0, 0, 0),2,(-1, 0, 0)", Q(summon.QueryData("Tree"), "Target") + "," + Q(Release(summon), "Position")
                + "," + Q(init.QueryData("Tree"), "Target") + "," + Q(Release(init), "Position"));
        }

        [Fact]
        public void BattleCheckTrigger()
        {
            foreach (string check in new[] { "BattleCheckStartMainSkill ['skill']", "BattleCheckStartShapeSkill ['skill']", "BattleCheckAfterSummon ['skill',2]",
                "BattleCheckBeforeHeroDie [3,2]", "Check_ChangeHp BattleUnitHpChangeCheck[3,1,50]", "Check_ResistControl RefreshResistControl[2,1]", "Check_Hited BattleUnitCheck[3,2,'Check_Hited']" })
            {
                // Each entry is "checkType events"; when the events part starts with '[' the check
                // type is also the event name, so "BattleCheckAfterSummon ['skill',2]" sends
                // BattleCheckAfterSummon['skill',2], while "Check_ChangeHp
                // BattleUnitHpChangeCheck[3,1,50]" sends the named event.
                string[] c = check.Split(' ');
                DData report = Scene(config: $",'IsEnemy':0,'Other':{{'BattleCheckType':'{c[0]}'}}", trigger: "BattleCheckTrigger",
                    events: (c[1][0] == '[' ? c[0] : "") + c[1] + ";BattleUnitCheck[3,2,'Check_Other']").Run();
                // A Check_Other hit is appended to every case, and each case is expected to end
                // with two releases, release 2 aimed at the caster 1.
                Assert.Equal("2,1", report.QueryData("Releases").Count + "," + Targets(report, 2));
            }
            // 上限2次，10秒后清零
            string hit = "BattleUnitCheck[3,2,'Check_Hited']";
            // Four identical hit checks are sent, the last carrying 'Time':31 through the event
            // regex's trailing group; TriggerValue 2 and BattleCheckInteval 10 are the cap and
            // window named above.
            BattleScene scene = Scene("Common", ",'TriggerValue':2,'RangeHitBack':1,'Other':{'BattleCheckType':'Check_Hited','BattleCheckInteval':10}",
                $"{hit};{hit};{hit};{hit},'Time':31", trigger: "BattleCheckTrigger");
            DData counted = scene.Run();
            // Expected: four releases, release 2 tagged CheckTriggerId 2 and aimed at 3,5, and
            // enemy 5 ending beyond x = 4.
            Assert.Equal("4,2,3,5,4,True", counted.QueryData("Releases").Count + "," + Q(Release(counted, 2), "CheckTriggerId") + "," + Targets(counted, 2) + "," + (scene.Field.GetUnit(5).Position.x > 4));
            // 每掉10%血一次：250 => 2, 50+60 => 1, 10+30 => 0
            string hp = "BattleUnitHpChangeCheck[3,1,";
            DData milestones = Scene(config: ",'IsEnemy':0,'Other':{'BattleCheckType':'Check_ChangeHp','BattleCheckSubType':1,'BattleCheckSubTypeValue':10}",
                events: $"{hp}250];{hp}60];{hp}30]", trigger: "BattleCheckTrigger").Run();
            Assert.Equal(4, milestones.QueryData("Releases").Count);
        }

        [Fact]
        public void ValueNodes()
        {
            // NPRecordValue entries are written as Type=ValueType,extras and split on '|';
            // replacing '=' turns "Dmg=1,'IsAll':1" into "'Type':'Dmg','ValueType':1,'IsAll':1".
            // The node groups are concatenated in this order: set, record, in-skill, record-unit,
            // custom-AI.
            string nodes = Nodes("NPSetValue", "'Key':'CauseSkillDamage','IntValue':40", "'Key':'OverCure','FloatValue':30", "'Key':'ReduceValue','FloatValue':12",
                "'Key':'IsCrit','BoolValue':1", "'Key':'TreeValue','IntValue':2,'ValueType':'MultiTargetsNum','IsAdd':1",
                "'Key':'ExtDamage','FloatValue':50,'ValueType':'Attack'", "'Key':'FixDamageValue','FloatValue':3,'FloatLimitValue':2", "'Key':'ExtBuffValue','FloatValue':100,'ValueType':'Crit5'",
                "'CustomKey':'Hits','IntValue':2,'IsAdd':1", "'CustomKey':'Rate','FloatValue':1.5,'FloatLimitValue':1")
                + "," + Nodes("NPRecordValue", Array.ConvertAll(("Dmg=1,'IsAll':1|Shield=2|Main=3|Val=4,'Value':2.5,'Percent':50|Cure=5|RecordBuffId=6|Stack=7,'IntValue':501|"
                + "Rage=8,'StrValue':'Rage'|CritRate=8,'StrValue':'CritRate','IntValue':1|Reduce=9|RecordShootPos=10|Hp=99001").Split('|'), v => "'Type':'" + v.Replace("=", "','ValueType':")))
                + "," + Nodes("NPSetInSkill", "'IsSet':1", "'IsSet':0") + "," + Nodes("NPRecordUnit", "'IsRecord':1", "'IsNum':1") + "," + Nodes("NPUnitCustom", "'IsCustom':0");
            BattleScene scene = Scene("Common", nodes: nodes);
            SubUnit unit = scene.Field.GetUnit(3);
            // Unit 3 gets one attribute group under key BuildKey(100, 1) holding CritRate 0.25,
            // which the CritRate record is expected to report as 25.
            long key = AttrType.BuildKey(100, 1);
            unit.BattleData.Groups = new UnitBattleData.AttrGroups { [key] = new UnitBattleData.AttrGroup() };
            unit.BattleData.Groups[key].Set("CritRate", 0.25);
            // Custom AI is refreshed on unit 3 before the run; the last field checked at the end
            // of the test is its IsCustomAI after the NPUnitCustom node with IsCustom 0.
            unit.RefreshCustomeAI(true);
            DData report = scene.Run();
            // Worked values: Val records 2.5 at 50 percent, so 1.25; FixDamageValue 3 with
            // FloatLimitValue 2 and Rate 1.5 with limit 1 are expected back as 2 and 1.
            Assert.Equal("200,60,40,1.25,30,324,3,7,25,12,500,(2, 1, 0),True,6,75,2,7,2,1", Q(report.QueryData("Tree"),
                "Dmg,Shield,Main,Val,Cure,RecordBuffId,Stack,Rage,CritRate,Reduce,Hp,RecordShootPos,IsCrit,TreeValue,ExtDamage,FixDamageValue,ExtBuffValue,Hits,Rate"));
            // NPSetInSkill sets and then clears the in-skill flag, so the release shows InSkill
            // False and InSkillCount is back to 0.
            Assert.Equal("False,0,True,1,0,False", Q(Release(report), "InSkill,AtkTime,U_3,R_4") + "," + scene.Skill.SkillComponent.InSkillCount + "," + unit.IsCustomAI);
        }

        [Fact]
        public void UnitBattleFieldStateNodes()
        {
            foreach (string c in new[] { "0 0,-1,False,1", "1 3,1,True,1", "2 2,0,True,1", "2,3 2,0,False,1", "4 2,1,False,1", "5 2,-1,False,1", "8 2,0,False,2", "8,9 2,0,False,1",
                "13 2,0,False,1,True", "14 2,0,False,1,False,True", "15 0,0,False,1", "16 3,0,False,1", "10,10,16 2,0,False,1,False,False,True" })
            {
                // Each case is "states expected": every listed state becomes one
                // NPSetUnitBattleFieldState node with Value 1 and IntValue 1, in list order, so
                // "10,10,16" gives state 10 twice and then 16.
                string[] states = c.Split(' ');
                BattleScene scene = Scene(nodes: Nodes("NPSetUnitBattleFieldState", Array.ConvertAll(states[0].Split(','), s => $"'State':{s},'Value':1,'IntValue':1")));
                SubUnit u = scene.Skill.Unit;
                // CantSelect starts at 2, so a node that writes 0 or 3 shows up in the first
                // field.
                u.CantSelect = 2;
                scene.Run();
                // StartsWith lets a case check only a prefix of CantSelect, CantRelease,
                // IsCustomAI, Site, InRelive, DelayRelive and release 1's Disable; "0
                // 0,-1,False,1" checks the first four only.
                Assert.StartsWith(states[1], $"{u.CantSelect},{u.BattleData.CantRelease},{u.IsCustomAI},{u.UnitData.Site},{u.InRelive},{u.BattleData.QueryBoolean("DelayRelive")},{scene.Field.SkillRelease.Get(1).QueryBoolean("Disable")}");
            }
        }
    }
}
