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
        // 1施放者 2,3护卫 8死亡 9死亡召唤物 | 敌方 4,5,6在5格内 7在外
        private static BattleScene Scene(string skill, string config = "", string events = "[]")
        {
            return new BattleScene("""
            {"Seed":7,"Time":20,"Events":EVENTS,"Units":[
             {"Id":1,"Team":1,"Damages":{"4":120,"5":80},"UnitData":{"Hp":900,"MaxHp":1000,"Attack":150,"Crit":0.3,"BattleData":{"AtkNums":6}}},
             {"Id":2,"Team":1,"IsGuard":true,"Position":{"x":-1},"UnitData":{"Hp":1200,"MaxHp":1200,"Attack":90}},
             {"Id":3,"Team":1,"IsGuard":true,"Position":{"x":-2},"UnitData":{"Hp":1000,"MaxHp":1000,"Attack":130}},
             {"Id":4,"Team":2,"Position":{"x":2},"BuffComponent":{"Buffs":{"501":{"RefCounter":{"RefCount":3}}}},
              "UnitData":{"Hp":500,"MaxHp":800,"Floor":2,"Shield":{"TotalRemainShield":60},"ArrowOffset":{"y":1},"BattleData":{"Rage":7}}},
             {"Id":5,"Team":2,"Position":{"z":3},"UnitData":{"Hp":700,"MaxHp":800}},
             {"Id":6,"Team":2,"Position":{"x":4},"UnitData":{"Hp":800,"MaxHp":800}},
             {"Id":7,"Team":2,"Position":{"x":9},"UnitData":{"Hp":800,"MaxHp":800}},
             {"Id":8,"Team":1,"Position":{"x":1},"UnitData":{"Hp":0,"MaxHp":800}},
             {"Id":9,"Team":1,"IsSummon":true,"Position":{"x":1},"UnitData":{"Hp":0,"MaxHp":800}}],
            "Skill":{"Unit":1,"Area":5,SKILL,"Config":{"Id":1001,"SkillScope":"Circle","IsEnemy":trueCONFIG}}}
            """.Replace("SKILL", skill).Replace("CONFIG", config).Replace("EVENTS", events));
        }

        private static List<long> Targets(DData report, long releaseID = 1)
        {
            return report.QueryData("Releases").QueryData(releaseID.ToString()).Query<List<long>>("Targets");
        }

        private static string Example(string name)
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Game.sln")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return File.ReadAllText(Path.Combine(dir, "examples/Battle", name));
        }

        [Fact]
        public void ExampleScenes()
        {
            BattleScene scene = new BattleScene(Example("scene.json"));
            DData report = scene.Run();
            Assert.True(report.QueryBoolean("Trigger"));
            Assert.Equal(new List<long> { 3, 4 }, Targets(report));
            Assert.Equal(3, report.QueryData("Tree").QueryFix64("ExtDamage"));
            Assert.Equal(200, report.QueryData("Tree").QueryFix64("RecordDamageValue"));
            Assert.Equal("Attack", report.QueryData("Units").QueryData("3").QueryString("State"));
            Assert.Equal("atk_02", report.QueryData("Units").QueryData("3").QueryData("Battle").QueryString("Motion_Attack"));
            Assert.Equal("Idle", report.QueryData("UnitsAfterAnim").QueryData("3").QueryString("State"));
            Assert.Equal(2, scene.Field.GetUnit(1).UnitData.Site);
            // 共享值：Fix64、Fix3经处理器写入黑板，long不支持
            DData blackboard = report.QueryData("Blackboard");
            Assert.Equal(Fix64.New(1.5f), blackboard.Query<Fix64>("Ratio"));
            Assert.Equal(Fix3.New(1, 0, 2.5f), blackboard.Query<Fix3>("Aim"));
            Assert.False(blackboard.Contains("Count"));
            Assert.True(report.QueryData("Compare").QueryBoolean("<"));
            Assert.False(new BattleScene(Example("scene_cd.json")).Run().QueryBoolean("Trigger"));
        }

        [Fact]
        public void Selectors()
        {
            Assert.Equal(new List<long> { 4, 5 }, Targets(Scene("\"Trigger\":\"CommonTrigger\",\"Selector\":\"Common\",\"SkillCount\":2").Run()));
            Assert.Equal(new List<long> { 4, 5, 6 }, Targets(Scene("\"Trigger\":\"CommonTrigger\",\"Selector\":\"Common\"").Run()));
            Assert.Equal(new List<long> { 1 }, Targets(Scene("\"Trigger\":\"CommonTrigger\",\"Selector\":\"Self\"").Run()));
            Assert.Empty(Targets(Scene("\"Trigger\":\"CommonTrigger\",\"Selector\":\"None\"").Run()));
            Assert.Equal(new List<long> { 8 }, Targets(Scene("\"Trigger\":\"CommonTrigger\",\"Selector\":\"DieUnit\"",
                ",\"IsEnemy\":false,\"Other\":{\"SelectDieTarget\":true}").Run()));
            // 攻击最高的护卫，并记住
            BattleScene protect = Scene("\"Trigger\":\"CommonTrigger\",\"Selector\":\"Protect\"");
            Assert.Equal(new List<long> { 3 }, Targets(protect.Run()));
            Assert.Equal(3, protect.Field.GetUnit(1).UnitData.Ability.GetAbility(AbilityTag.ProtectedObjectID).Value.internal_value);
            protect = Scene("\"Trigger\":\"CommonTrigger\",\"Selector\":\"Protect\"");
            protect.Field.GetUnit(1).UnitData.Ability.GetAbility(AbilityTag.ProtectedObjectID).SetValue(Fix64.New(2L));
            Assert.Equal(new List<long> { 2 }, Targets(protect.Run()));
        }

        [Fact]
        public void TriggerBaseChecks()
        {
            const string skill = "\"Trigger\":\"CommonTrigger\",\"Selector\":\"Self\"";
            Action<BattleScene>[] refusals =
            {
                null,
                s => s.Skill.IsRelease = true,
                s => s.Skill.Unit.BattleData.CantRelease = 1,
                s => s.Skill.Unit.BuffComponent = new BuffComponent { UnableSkill = true },
                s => s.Skill.Config.SkillReleaseType = SkillReleaseType.DefaultSkill,
                s => s.Skill.Unit.BattleData.SetBoolean("SkillOff_1001", true),
                s => s.Skill.Unit.BattleData.Set("SkillMax_1001", 1),
                s => s.Skill.LastReleaseTime = 18,
                s => s.Skill.InSummon = true,
                s => s.Skill.Config.TriggerArea = 1,
                s => s.Skill.Other.Set("CommonProp", 0.001),
                s => s.Skill.Unit.BattleData.SetBoolean("InAttack", true),
                s => s.Skill.SkillComponent.SetInSkill(true),
            };
            foreach (Action<BattleScene> refuse in refusals)
            {
                BattleScene scene = Scene(skill, ",\"CoolTime\":5");
                scene.Skill.Unit.BattleData.Set("SkillTimes_1001", 1);
                refuse?.Invoke(scene);
                Assert.Equal(refuse == null, scene.Run().QueryBoolean("Trigger"));
            }
            Assert.True(Scene(skill, ",\"SkillReleaseType\":\"QTE\"").Run().QueryBoolean("Trigger"));
            Assert.True(Scene(skill, ",\"TriggerArea\":2").Run().QueryBoolean("Trigger"));

            // 概率保底：第3次必中，中后清零
            BattleScene prop = Scene(skill, ",\"Other\":{\"CommonProp\":0.001,\"CommonPropGuaranteed\":3}");
            Assert.False(prop.Run().QueryBoolean("Trigger"));
            Assert.False(prop.Skill.Trigger.Trigger(prop.Skill, true));
            Assert.Equal(2, prop.Skill.Unit.BattleData.QueryInt("CommonProp_1001"));
            Assert.True(prop.Skill.Trigger.Trigger(prop.Skill, true));
            Assert.Equal(0, prop.Skill.Unit.BattleData.QueryInt("CommonProp_1001"));
        }

        [Fact]
        public void AirSiteAndAtkCountTriggers()
        {
            BattleScene air = Scene("\"Trigger\":\"AirSiteTrigger\",\"Selector\":\"Self\"");
            Assert.False(air.Run().QueryBoolean("Trigger"));
            air.Skill.Unit.UnitData.Site = 2;
            Assert.True(air.Skill.Trigger.Trigger(air.Skill, true));

            BattleScene atk = Scene("\"Trigger\":\"AtkCountTrigger\",\"Selector\":\"Self\"", ",\"TriggerValue\":3");
            Assert.True(atk.Run().QueryBoolean("Trigger"));
            foreach ((int nums, bool ok) in new[] { (4, false), (-3, true), (-2, false) })
            {
                atk.Skill.Unit.BattleData.Set("AtkNums", nums);
                Assert.Equal(ok, atk.Skill.Trigger.Trigger(atk.Skill, true));
            }
        }
    }
}
