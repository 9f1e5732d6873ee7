/*
 * Drives the theme 601 market commands on a loaded test player: 1901 draws, 1904 star draws, 1902
 * converts currency into the 3601 token and 1903 exchanges items for a row's bonus. Refusals come
 * back in the response's err field, which Err reads.
 */
using ETModel;
using Xunit;

namespace Tests
{
    public class MarketTests
    {
        [Fact]
        public void DrawSpendsOneTokenEachAndGivesPoolPrizes()
        {
            Player player = TestPlayer.Load();
            DData bonus = TestPlayer.Run(player, "1901", "{\"id\":601,\"times\":3}");
            // The player starts with 12 tokens, so three draws leave 9; every prize key is one of
            // 3611 to 3613, and the amounts sum to between 3 and 15.
            Assert.Equal(9, player.GetItemNum(3601));
            int got = 0;
            foreach (var kv in bonus)
            {
                Assert.Contains(kv.Key, new[] { "3611", "3612", "3613" });
                got += bonus.QueryInt(kv.Key);
            }
            Assert.InRange(got, 3, 15);
        }

        [Fact]
        public void StarDrawSpendsStarCostAndGivesStarPrizes()
        {
            Player player = TestPlayer.Load();
            DData bonus = TestPlayer.Run(player, "1904", "{\"id\":601,\"times\":2}");
            // Two star draws take the 12 tokens down to 2, so 5 each, and give two star prizes in
            // all.
            Assert.Equal(2, player.GetItemNum(3601));
            Assert.Equal(2, bonus.QueryInt("3621") + bonus.QueryInt("3622"));
        }

        [Fact]
        public void ChangeTokenConvertsCurrencyAtRate()
        {
            Player player = TestPlayer.Load();
            DData bonus = TestPlayer.Run(player, "1902", "{\"id\":601,\"num\":2}");
            // Converting num 2 gives 20 tokens, 10 per unit, and leaves 1 of item 3602.
            Assert.Equal(20, bonus.QueryInt("3601"));
            Assert.Equal(1, player.GetItemNum(3602));
        }

        [Fact]
        public void ExchangeCostsRowItemsForItsBonus()
        {
            Player player = TestPlayer.Load();
            DData bonus = TestPlayer.Run(player, "1903", "{\"id\":601,\"no\":2,\"num\":2}");
            Assert.Equal(8, bonus.QueryInt("3612"));
            Assert.Equal(8, player.GetItemNum(3603));
            Assert.Equal(1, player.GetItemNum(3602));
        }

        [Fact]
        public void CommandsRejectClosedThemeBadNumbersTooFewItemsAndTheLimit()
        {
            Player player = TestPlayer.Load();
            // None of the refused commands may spend tokens, which the final count of 12 checks;
            // even times of 500000000 is expected as NotEnough_Item.
            Assert.Equal("Activity_Over", Err(player, "1901", "{\"id\":999,\"times\":1}"));
            Assert.Equal("Data_Error", Err(player, "1904", "{\"id\":601,\"times\":0}"));
            Assert.Equal("Data_Error", Err(player, "1903", "{\"id\":601,\"no\":9,\"num\":1}"));
            Assert.Equal("NotEnough_Item", Err(player, "1901", "{\"id\":601,\"times\":13}"));
            Assert.Equal("NotEnough_Item", Err(player, "1904", "{\"id\":601,\"times\":3}"));
            Assert.Equal("NotEnough_Item", Err(player, "1904", "{\"id\":601,\"times\":500000000}"));
            Assert.Equal("NotEnough_Item", Err(player, "1902", "{\"id\":601,\"num\":4}"));
            Assert.Equal("Activity_Shopout", Err(player, "1903", "{\"id\":601,\"no\":1,\"num\":4}"));
            Assert.Equal(12, player.GetItemNum(3601));

            // Row 1 limit trace: num 4 is refused as over the limit, 2 are bought, 1 more is
            // refused for lacking items until 10 of 3603 are given, and after that third purchase
            // the row answers Activity_Shopout.
            TestPlayer.Run(player, "1903", "{\"id\":601,\"no\":1,\"num\":2}");
            Assert.Equal("NotEnough_Item", Err(player, "1903", "{\"id\":601,\"no\":1,\"num\":1}"));
            player.Role.GiveBonus(3603, 10, "test");
            TestPlayer.Run(player, "1903", "{\"id\":601,\"no\":1,\"num\":1}");
            Assert.Equal("Activity_Shopout", Err(player, "1903", "{\"id\":601,\"no\":1,\"num\":1}"));
        }

        private static string Err(Player player, string command, string json)
        {
            return TestPlayer.Run(player, command, json).QueryString("err");
        }
    }
}
