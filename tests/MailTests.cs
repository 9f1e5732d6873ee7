/*
 * Runs mail commands on a loaded test player through TestPlayer.Run: 2202 lists the role's mails,
 * 2206 claims all attachments and 2207 reports a version.
 */
using ETModel;
using Xunit;

namespace Tests
{
    public class MailTests
    {
        [Fact]
        public void RefreshListsTheRoleMails()
        {
            DData response = TestPlayer.Run(TestPlayer.Load(), "2202");
            var mails = response.Query<System.Collections.Generic.List<DData>>("mails");
            // The loaded player has four mails; the second is already claimed and the third
            // unread.
            Assert.Equal(4, mails.Count);
            Assert.Equal("Welcome", mails[0].QueryString("title"));
            Assert.True(mails[1].QueryBoolean("claimed"));
            Assert.False(mails[2].QueryBoolean("read"));
        }

        [Fact]
        public void AttachedAllClaimsOnlyUnclaimedAttachmentsOnceAndBumpsTheVersion()
        {
            Player player = TestPlayer.Load();
            int version = TestPlayer.Run(player, "2207").QueryInt("version");

            DData response = TestPlayer.Run(player, "2206");
            // Only mails 1 and 3 are claimed; they add 55 of item 1001 to the loaded 100 and 2 of
            // 1298 to the loaded 2, and a repeat claim gives Data_Error with no items added.
            Assert.Equal(new[] { "1", "3" }, response.QueryStringList("ids"));
            DData bonus = response.QueryData("bonus");
            Assert.Equal(55, bonus.QueryInt("1001"));
            Assert.Equal(2, bonus.QueryInt("1298"));
            Assert.Equal(155, player.GetItemNum(1001));
            Assert.Equal(4, player.GetItemNum(1298));
            Assert.NotEqual(version, TestPlayer.Run(player, "2207").QueryInt("version"));

            Assert.Equal("Data_Error", TestPlayer.Run(player, "2206").QueryString("err"));
            Assert.Equal(155, player.GetItemNum(1001));
        }
    }
}
