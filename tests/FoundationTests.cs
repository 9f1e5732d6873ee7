/*
 * Covers the base data types and the wallet: DData key coercion and JSON round trips, Fix64
 * arithmetic, and the bonus, cost, diamond and save behaviour of a player from TestPlayer.Load.
 * Each test loads its own player.
 */
using ETModel;
using Newtonsoft.Json;
using Xunit;

namespace Tests
{
    public class FoundationTests
    {
        [Fact]
        public void DDataCoercesNumbersAndStringsAndKeepsNestedDataThroughSave()
        {
            // Values arrive in mixed JSON types: the string "12" reads as int 12, the number 7 as
            // the string "7", 1 as true, the mixed list as strings, and a missing key gives 0 or
            // the supplied default.
            DData data = JsonConvert.DeserializeObject<DData>("{\"id\":\"12\",\"n\":7,\"f\":0.75,\"b\":1,\"list\":[1,\"x\"],\"sub\":{\"HpP\":0.5}}");
            Assert.Equal(12, data.QueryInt("id"));
            Assert.Equal("7", data.QueryString("n"));
            Assert.Equal(0, data.QueryInt("missing"));
            Assert.Equal(5, data.QueryInt("missing", 5));
            Assert.True(data.QueryBoolean("b"));
            Assert.Equal(new[] { "1", "x" }, data.QueryStringList("list"));
            Assert.True(data.QueryFix64("f") == Fix64.New(0.75f));

            // 0.8f + 0.1f is built in Fix64, written into the nested data and must compare equal
            // after a serialize and deserialize cycle; AddInt takes n from 7 to 10.
            Fix64 hpP = Fix64.New(0.8f) + 0.1f;
            data.QueryData("sub").SetFix64("HpP", hpP);
            data.AddInt("n", 3);
            DData back = JsonConvert.DeserializeObject<DData>(JsonConvert.SerializeObject(data));
            Assert.Equal(10, back.QueryInt("n"));
            Assert.True(back.QueryData("sub").QueryFix64("HpP") == hpP);
        }

        [Fact]
        public void Fix64KeepsFractionsAndRawIds()
        {
            Fix64 hp = 0.5f;
            hp = hp + 0.3f;
            // 0.5 + 0.3 in Fix64, times 1000, is expected to land exactly on 800.
            Assert.Equal(800, (1000 * hp).int_value);
            Assert.Equal(2, Fix64.Floor((Fix64)2.75f).int_value);
            Assert.True((Fix64)2.75f > 2);
            // -3 / 2 is -1.5, and adding -0.5 gives exactly -2, so int_value is -2 with no
            // rounding choice involved.
            Assert.Equal(-2, (Fix64.New(-3.0f) / 2 + Fix64.New(-0.5f)).int_value);
            Assert.True(7 % (Fix64)3 == 1);
            Assert.Equal(3, (Fix64.New(0.3f) / Fix64.DECIMAL_DOT_1).int_value);
            long id = 123456789012345;
            // Fix64.New(long) keeps the id itself in internal_value, so a 15-digit id comes back
            // unchanged.
            Assert.Equal(id, Fix64.New(id).internal_value);
        }

        [Fact]
        public void WalletCostsGivesAndExportsOnlyWhatWasGivenSince()
        {
            Player player = TestPlayer.Load();
            Role role = player.Role;
            // The loaded player already holds 2 of item 1298, so giving 3 makes 5; ExportBonus
            // returns only what was given since the last export, so a second call is empty.
            role.GiveBonus(1298, 3, "test");
            role.GiveBonus(new BonusInfo(5, 2), "test");
            Assert.Equal(5, player.GetItemNum(1298));
            DData bonus = role.ExportBonus();
            Assert.Equal(3, bonus.QueryInt("1298"));
            Assert.Equal(2, bonus.QueryInt("5"));
            Assert.Equal(0, role.ExportBonus().Count);

            // Ids and counts pair by position: 1 of 1298 leaves 4, and 10 of 1001 leaves 90 from
            // the loaded 100.
            role.Cost(new[] { 1298, 1001 }, new[] { 1, 10 }, "test");
            Assert.Equal(4, role.GetItemNum(1298));
            Assert.Equal(90, role.GetItemNum(1001));
            Assert.True(player.CheckDiamond(500));
            player.UseDiamond(200, "test");
            Assert.False(player.CheckDiamond(400));
        }

        [Fact]
        public void UnknownCommandIsRefusedAndSaveRoundTripsTheTeams()
        {
            Player player = TestPlayer.Load();
            // An unknown command id yields null from TestPlayer.Run; Save then Player.Load must
            // keep the normal team's power and the maze team's unit 2.
            Assert.Null(TestPlayer.Run(player, "9999"));
            Player back = Player.Load(player.Save());
            Assert.Equal(player.GetTeam(TeamType.Normal).GetPower(), back.GetTeam(TeamType.Normal).GetPower());
            Assert.Equal(1002, back.GetTeam(TeamType.Maze).GetUnit(2).UnitId);
        }
    }
}
