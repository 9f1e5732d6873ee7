using System;
using System.Collections.Generic;
using System.IO;
using ETHotfix;
using ETModel;
using Xunit;

namespace Tests
{
    public class BattleTests
    {
        // 1施放者 2,3护卫 8死亡 9死亡召唤物 | 敌方4,5,6在5格内 7在外
        private static BattleScene Scene(string selector = "Self", string config = "", string events = "", string nodes = "", string trigger = "CommonTrigger")
        {
            return new BattleScene("{'Seed':7,'Time':20,'Events':[" + events + @"],'Units':[
{'Id':1,'Team':1,'Damages':{'4':120,'5':80},'UnitData':{'Hp':900,'MaxHp':1000,'Attack':150,'Crit':0.35,'BattleData':{'AtkNums':6}}},
{'Id':2,'Team':1,'IsGuard':1,'Position':{'x':-1},'UnitData':{'Hp':1200,'Attack':90}},
{'Id':3,'Team':1,'IsGuard':1,'Position':{'x':-2},'UnitData':{'Hp':1000,'Attack':130}},
{'Id':4,'Team':2,'Position':{'x':2},'BuffComponent':{'Buffs':{'501':{'RefCounter':{'RefCount':3}}}},
'UnitData':{'Hp':500,'Floor':2,'Shield':{'TotalRemainShield':60},'ArrowOffset':{'y':1},'BattleData':{'Rage':7}}},
{'Id':5,'Team':2,'Position':{'z':3},'UnitData':{'Hp':700}},{'Id':6,'Team':2,'Position':{'x':4},'UnitData':{'Hp':800}},
{'Id':7,'Team':2,'Position':{'x':9},'UnitData':{'Hp':800}},{'Id':8,'Team':1,'Position':{'x':1}},{'Id':9,'Team':1,'IsSummon':1}],
'Skill':{'Unit':1,'Area':5,'Trigger':'" + trigger + "','Selector':'" + selector + "','Nodes':[" + nodes
                + "],'Config':{'Id':1001,'SkillScope':'Circle','IsEnemy':1" + config + "}}}");
        }

        // 多个键的值，逗号连接
        private static string Q(DData data, string keys)
        {
            return string.Join(",", Array.ConvertAll(keys.Split(','), k => data.QueryString(k)));
        }

        private static DData Release(DData report, int id = 1)
        {
            return report.QueryData("Releases").QueryData(id.ToString());
        }

        private static string Targets(DData report, int id = 1)
        {
            return string.Join(",", Release(report, id).Query<List<long>>("Targets"));
        }

        private static string Nodes(string type, params string[] fields)
        {
            return string.Join(",", Array.ConvertAll(fields, f => $"{{'Class':'{type}',{f}}}"));
        }

        [Fact]
        public void ExampleScenes()
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Game.sln")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            DData report = new BattleScene(File.ReadAllText(Path.Combine(dir, "examples/Battle/scene.json"))).Run();
            Assert.Equal("True,3,4", Q(report, "Trigger") + "," + Targets(report));
            // 动作键，播完回待机
            DData unit = report.QueryData("Units").QueryData("3"), after = report.QueryData("UnitsAfterAnim").QueryData("3");
            Assert.Equal("Attack,atk_02,Idle,", Q(unit, "State") + "," + Q(unit.QueryData("Battle"), "Motion_Attack") + "," + Q(after, "State") + "," + Q(after.QueryData("Battle"), "Motion_Attack"));
            // 共享值Fix64、Fix3经处理器写入黑板并比较，long不支持
            Assert.Equal("1.5,(1, 0, 2.5),,False,True", Q(report.QueryData("Blackboard"), "Ratio,Aim,Count") + "," + Q(report.QueryData("Compare"), "==,<"));
            Assert.False(new BattleScene(File.ReadAllText(Path.Combine(dir, "examples/Battle/scene_cd.json"))).Run().QueryBoolean("Trigger"));
        }

        [Fact]
        public void Selectors()
        {
            BattleScene common = Scene("Common");
            common.Skill.SkillCount = 2;
            Assert.Equal("4,5", Targets(common.Run()));
            Assert.Equal("4,5,6", Targets(Scene("Common").Run()));
            Assert.Equal("1", Targets(Scene().Run()));
            Assert.Equal("", Targets(Scene("None").Run()));
            Assert.Equal("8", Targets(Scene("DieUnit", ",'IsEnemy':0,'Other':{'SelectDieTarget':1}").Run()));
            // 攻击最高的护卫，并记住；记住的优先
            BattleScene protect = Scene("Protect");
            Assert.Equal("3", Targets(protect.Run()));
            Assert.Equal(3, protect.Skill.Unit.UnitData.Ability.GetAbility(AbilityTag.ProtectedObjectID).Value.internal_value);
            protect = Scene("Protect");
            protect.Skill.Unit.UnitData.Ability.GetAbility(AbilityTag.ProtectedObjectID).SetValue(Fix64.New(2L));
            Assert.Equal("2", Targets(protect.Run()));
        }

        [Fact]
        public void TriggerBaseChecks()
        {
            Action<SkillData>[] refusals =
            {
                null, s => s.IsRelease = true, s => s.Unit.BattleData.CantRelease = 1, s => s.Unit.BuffComponent = new BuffComponent { UnableSkill = true },
                s => s.Config.SkillReleaseType = SkillReleaseType.DefaultSkill, s => s.Unit.BattleData.Set("SkillOff_1001", 1),
                s => s.Unit.BattleData.Set("SkillMax_1001", 1), s => s.LastReleaseTime = 18, s => s.InSummon = true, s => s.Config.TriggerArea = 1,
                s => s.Other.Set("CommonProp", 0.001), s => s.Unit.BattleData.Set("InAttack", 1), s => s.SkillComponent.SetInSkill(true),
            };
            foreach (Action<SkillData> refuse in refusals)
            {
                BattleScene scene = Scene(config: ",'CoolTime':5,'TriggerArea':2");
                scene.Skill.Unit.BattleData.Set("SkillTimes_1001", 1);
                refuse?.Invoke(scene.Skill);
                Assert.Equal(refuse == null, scene.Run().QueryBoolean("Trigger"));
            }
            Assert.True(Scene(config: ",'SkillReleaseType':'QTE','TriggerArea':1").Run().QueryBoolean("Trigger"));

            // 概率保底：第3次必中，中后清零
            BattleScene prop = Scene(config: ",'Other':{'CommonProp':0.001,'CommonPropGuaranteed':3}");
            Assert.False(prop.Run().QueryBoolean("Trigger"));
            Assert.False(prop.Skill.Trigger.Trigger(prop.Skill, true));
            Assert.Equal(2, prop.Skill.Unit.BattleData.QueryInt("CommonProp_1001"));
            Assert.True(prop.Skill.Trigger.Trigger(prop.Skill, true));
            Assert.Equal(0, prop.Skill.Unit.BattleData.QueryInt("CommonProp_1001"));
        }

        [Fact]
        public void AirSiteAtkCountAfterSummonAfterUnitInitTriggers()
        {
            BattleScene air = Scene(trigger: "AirSiteTrigger");
            Assert.False(air.Run().QueryBoolean("Trigger"));
            air.Skill.Unit.UnitData.Site = 2;
            Assert.True(air.Skill.Trigger.Trigger(air.Skill, true));
            BattleScene atk = Scene(config: ",'TriggerValue':3", trigger: "AtkCountTrigger");
            Assert.True(atk.Run().QueryBoolean("Trigger"));
            foreach ((int nums, bool ok) in new[] { (4, false), (-3, true), (-2, false) })
            {
                atk.Skill.Unit.BattleData.Set("AtkNums", nums);
                Assert.Equal(ok, atk.Skill.Trigger.Trigger(atk.Skill, true));
            }
            // 只对己方召唤物/己方单位释放，锁定它
            DData summon = Scene(config: ",'IsEnemy':0", events: "{'Name':'AfterSummon','Args':[1,2]},{'Name':'AfterSummon','Args':[1,9]}", trigger: "AfterSummonTrigger").Run();
            DData init = Scene(config: ",'IsEnemy':0", events: "{'Name':'AfterUnitInit','Args':[4]},{'Name':'AfterUnitInit','Args':[2]}", trigger: "AfterUnitInitTrigger").Run();
            Assert.Equal("False,9,(0, 0, 0),2,(-1, 0, 0)", Q(summon, "Trigger") + "," + Q(summon.QueryData("Tree"), "Target") + "," + Q(Release(summon), "Position")
                + "," + Q(init.QueryData("Tree"), "Target") + "," + Q(Release(init), "Position"));
        }

        [Fact]
        public void BattleCheckTrigger()
        {
            foreach (string check in new[] { "BattleCheckStartMainSkill,,'skill'", "BattleCheckStartShapeSkill,,'skill'", "BattleCheckAfterSummon,,'skill',2",
                "BattleCheckBeforeHeroDie,,4,2", "Check_ChangeHp,BattleUnitHpChangeCheck,4,1,50", "Check_ResistControl,RefreshResistControl,2,1", "Check_Hited,BattleUnitCheck,4,2,'Check_Hited'" })
            {
                string[] c = check.Split(',', 3);
                DData report = Scene(config: $",'IsEnemy':0,'Other':{{'BattleCheckType':'{c[0]}'}}", trigger: "BattleCheckTrigger",
                    events: $"{{'Name':'{(c[1] == "" ? c[0] : c[1])}','Args':[{c[2]}]}},{{'Name':'BattleUnitCheck','Args':[4,2,'Check_Other']}}").Run();
                Assert.Equal("2,1", report.QueryData("Releases").Count + "," + Targets(report, 2));
            }

            // 次数上限2，间隔10秒清零；非主释放击退
            string hit = "{'Name':'BattleUnitCheck','Args':[4,2,'Check_Hited']";
            BattleScene scene = Scene("Common", ",'TriggerValue':2,'RangeHitBack':1,'Other':{'BattleCheckType':'Check_Hited','BattleCheckInteval':10}",
                $"{hit}}},{hit}}},{hit}}},{hit},'Time':31}}", trigger: "BattleCheckTrigger");
            DData counted = scene.Run();
            Assert.Equal("4,2,4,6,5,True", counted.QueryData("Releases").Count + "," + Q(Release(counted, 2), "CheckTriggerId") + "," + Targets(counted, 2) + "," + (scene.Field.GetUnit(6).Position.x > 4));

            // 累计掉血每10%最大血量触发一次：250 => 2次，余50+60 => 1次，余10+30 => 0次
            string hp = "{'Name':'BattleUnitHpChangeCheck','Args':[4,1,";
            DData milestones = Scene(config: ",'IsEnemy':0,'Other':{'BattleCheckType':'Check_ChangeHp','BattleCheckSubType':1,'BattleCheckSubTypeValue':10}",
                events: $"{hp}250]}},{hp}60]}},{hp}30]}}", trigger: "BattleCheckTrigger").Run();
            Assert.Equal(4, milestones.QueryData("Releases").Count);
        }

        [Fact]
        public void RecordValueNodes()
        {
            string nodes = Nodes("NPSetValue", "'Key':'CauseSkillDamage','IntValue':40", "'Key':'OverCure','FloatValue':30", "'Key':'ReduceValue','FloatValue':12") + ","
                + Nodes("NPRecordValue", Array.ConvertAll(("Dmg=1,'IsAll':1|Shield=2|Main=3|Val=4,'Value':2.5,'Percent':50|Cure=5|RecordBuffId=6|Stack=7,'IntValue':501|Rage=8,'StrValue':'Rage'|"
                + "CritRate=8,'StrValue':'CritRate','IntValue':1|Reduce=9|RecordShootPos=10|Hp=99001").Split('|'), v => "'Type':'" + v.Replace("=", "','ValueType':")));
            BattleScene scene = Scene("Common", nodes: nodes);
            long key = AttrType.BuildKey(100, 1);
            scene.Field.GetUnit(4).BattleData.Groups = new UnitBattleData.AttrGroups { [key] = new UnitBattleData.AttrGroup() };
            scene.Field.GetUnit(4).BattleData.Groups[key].Set("CritRate", 0.25);
            Assert.Equal("200,60,40,1.25,30,324,3,7,25,12,500,(2, 1, 0)",
                Q(scene.Run().QueryData("Tree"), "Dmg,Shield,Main,Val,Cure,RecordBuffId,Stack,Rage,CritRate,Reduce,Hp,RecordShootPos"));
        }

        [Fact]
        public void SetValueAndOtherNodes()
        {
            string nodes = Nodes("NPSetValue", "'Key':'IsCrit','BoolValue':1", "'CustomKey':'Mark'", "'Key':'TreeValue','IntValue':2,'ValueType':'MultiTargetsNum','IsAdd':1",
                "'Key':'TreeValue','IntValue':1,'IsAdd':1", "'Key':'ExtDamage','FloatValue':50,'ValueType':'Attack'", "'Key':'ExtBuffValue','FloatValue':100,'ValueType':'Crit10'",
                "'Key':'FixDamageValue','FloatValue':3,'FloatLimitValue':2", "'Key':'ReleaseTime','FloatValue':5")
                + "," + Nodes("NPSetInSkill", "'IsSet':1", "'IsSet':0") + "," + Nodes("NPRecordUnit", "'IsRecord':1", "'IsNum':1") + "," + Nodes("NPUnitCustom", "'IsCustom':0");
            BattleScene scene = Scene("Common", nodes: nodes);
            scene.Field.GetUnit(4).RefreshCustomeAI(true);
            DData report = scene.Run();
            Assert.Equal("True,False,7,75,3,2", Q(report.QueryData("Tree"), "IsCrit,Mark,TreeValue,ExtDamage,ExtBuffValue,FixDamageValue"));
            // 设置后取消技能状态；记录单位和次数；取消自定义AI
            Assert.Equal("25,False,0,True,1,0,False", Q(Release(report), "ReleaseTime,InSkill,AtkTime,U_4,R_5") + "," + scene.Skill.SkillComponent.InSkillCount + "," + scene.Field.GetUnit(4).IsCustomAI);
        }

        [Fact]
        public void UnitBattleFieldStateNodes()
        {
            (string, Func<SubUnit, bool>)[] cases =
            {
                ("0", u => u.CantSelect == 0 && u.BattleData.CantRelease == -1 && !u.IsCustomAI), ("1", u => u.CantSelect == 3 && u.BattleData.CantRelease == 1 && u.IsCustomAI),
                ("2", u => u.IsCustomAI), ("2,3", u => !u.IsCustomAI), ("4", u => u.BattleData.CantRelease == 1), ("5", u => u.BattleData.CantRelease == -1),
                ("8", u => u.UnitData.Site == 2), ("8,9", u => u.UnitData.Site == 1), ("13", u => u.InRelive), ("14", u => u.BattleData.QueryBoolean("DelayRelive")),
                ("15", u => u.CantSelect == 0), ("16", u => u.CantSelect == 3), ("10,10,16", u => u.BattleField.SkillRelease.Get(1).QueryBoolean("Disable") && u.CantSelect == 2),
            };
            foreach ((string states, Func<SubUnit, bool> check) in cases)
            {
                BattleScene scene = Scene(nodes: Nodes("NPSetUnitBattleFieldState", Array.ConvertAll(states.Split(','), s => $"'State':{s},'Value':1,'IntValue':1")));
                scene.Skill.Unit.CantSelect = 2;
                scene.Run();
                Assert.True(check(scene.Skill.Unit), states);
            }
        }
    }
}
