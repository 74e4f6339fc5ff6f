// Free cash, the ball shop and the room selector, played through the built player.
using System;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// Formats local time shifted back by the given hours as day-month-year hour:minute, the form
    /// stored under DailyRewarded; for example, 20.5 gives a stamp 20 hours 30 minutes before now.
    /// </summary>
    static string HoursAgo(double hours) { return DateTime.Now.AddHours(-hours).ToString("dd-MM-yyyy HH:mm"); }

    [Fact]
    public void DailyBonusPaysOnceAndIsOffWhenOpenedAgain()
    {
        var run = new Run("wait 2;click FreeCashButton;wait 1;click DailyBonus/Collect;click Back;wait 1;show;click FreeCashButton;wait 1;show");
        // The shown cash is 1,000 above the 20,000 that the shop test implies as a starting
        // balance, because buying a 5,000 ball there leaves 15,000.
        Assert.Contains("Canvas/TopPanel/CashText: 21,000", run.Output);
        Assert.Contains("DailyBonus/Collect [button off]", run.Output);
        // Either reading is accepted because a minute boundary may pass between collecting and
        // reopening the dialog.
        Assert.Matches("DailyBonus/Collect/Text: (24h 0|23h 59) min\\.", run.Output);
        Assert.Equal(21000, run.Profile.GetProperty("Cash").GetInt32());
    }

    [Theory]
    [InlineData(25, "DailyBonus/Collect [button]", "")]
    [InlineData(20.5, "DailyBonus/Collect [button off]", "DailyBonus/Collect/Text: 3h (29|30) min\\.")]
    [InlineData(22.5, "DailyBonus/Collect [button off]", "DailyBonus/Collect/Text: 1h (29|30) min\\.")]
    public void DailyBonusComesBackAfter24Hours(double hoursAgo, string button, string timeLeft)
    {
        // At 25 hours the 24-hour wait is over, so the button is live and the empty pattern
        // matches any output. At 20.5 hours, 24 − 20.5 leaves 3.5 hours, shown as 3h 29 or 30 min.
        var run = new Run("wait 2;click FreeCashButton;wait 1;show", prefs: Run.Profiled(new { DailyRewarded = HoursAgo(hoursAgo) }));
        // The appended newline makes the button state the end of its line.
        Assert.Contains(button + "\n", run.Output);
        Assert.Matches(timeLeft, run.Output);
    }

    [Fact]
    public void RewardedVideoPaysWhenItCompletes()
    {
        var run = new Run("wait 2;click FreeCashButton;wait 1;click WatchVideo/Collect;wait 1;click Back;wait 1;show");
        // The completion log must appear after the ad is shown, with any number of lines between
        // them.
        Assert.Matches("ad show REWARDED_VIDEO\n(.*\n)*log Rewarded Video Completed", run.Output);
        Assert.Contains("Canvas/TopPanel/CashText: 20,100", run.Output);
        Assert.Equal(20100, run.Profile.GetProperty("Cash").GetInt32());
        Assert.Equal(2, run.Prefs.GetProperty("videoCount").GetInt32());
    }

    [Fact]
    public void ShareAndInviteOnFacebookPayOnce()
    {
        var run = new Run("wait 2;click FreeCashButton;wait 1;click ShareFB/Collect;wait 1;show;click InviteFB/Collect;wait 1;click Back;wait 1;show");
        Assert.Contains("facebook share https://example.com/share", run.Output);
        Assert.Contains("ShareFB/Collect [button off]", run.Output);
        Assert.Contains("facebook invite", run.Output);
        // The 20,000 start plus 1,050 from the share and the invite together.
        Assert.Contains("Canvas/TopPanel/CashText: 21,050", run.Output);
        Assert.Equal(21050, run.Profile.GetProperty("Cash").GetInt32());
    }

    [Theory]
    [InlineData(10, 100, true)]
    [InlineData(11, 100, false)]
    [InlineData(11, 90000, true)]
    public void RewardedVideosAreCappedAtTenIn24Hours(int count, int secondsAgo, bool shown)
    {
        // Seconds since the Unix epoch, minus the offset. 90000 seconds is 25 hours, past the
        // 24-hour window, so a count of 11 no longer blocks. At 100 seconds, a count of 10 still
        // shows the ad while 11 logs that the cap was crossed.
        int videoTime = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds - secondsAgo;
        var run = new Run("wait 2;click FreeCashButton;wait 1;click WatchVideo/Collect;wait 1",
            prefs: Run.Profiled(new { }, ",\"videoCount\":" + count + ",\"videoTime\":" + videoTime));
        Assert.Equal(shown, run.Output.Contains("ad show REWARDED_VIDEO"));
        Assert.Equal(!shown, run.Output.Contains("log Max Ads crossed"));
    }

    [Fact]
    public void ShopSelectsAnOwnedBallAndBuysAnother()
    {
        var run = new Run("wait 2;click ShopButton;wait 1;show;click BallItem(Clone)#1;wait 1;click BuyButton;wait 1;show;click BallItem(Clone)#0;click Back;wait 1;show");
        Assert.Contains("BallItem(Clone)/Price/Text: 5,000", run.Output);
        Assert.Contains("ShopDialog(Clone)/Header/TotalCash/CashText: 15,000", run.Output);
        Assert.Contains("Canvas/TopPanel/CashText: 15,000", run.Output);
        Assert.Contains("ChangeBallPanel/NextBall [button]", run.Output);
        // Owned balls are kept as a comma-separated index list, and clicking the first item
        // afterwards makes ball 0 the user's ball again.
        Assert.Equal("0,1", run.Profile.GetProperty("OpenBalls").GetString());
        Assert.Equal(0, run.Profile.GetProperty("UserBall").GetInt32());
    }

    [Theory]
    [InlineData(20000, 50, false)]
    [InlineData(10000, 150, false)]
    [InlineData(15000, 100, true)]
    public void ShopBuysOnlyWhenCashAndPointsSuffice(int cash, int points, bool bought)
    {
        var run = new Run("wait 2;click ShopButton;wait 1;show;click BallItem(Clone)#2;wait 1;click BuyButton;wait 1;show",
            prefs: Run.Profiled(new { Cash = cash, Points = points }));
        // Below 100 points the item shows its 100-point price instead of its 15,000 cash price.
        Assert.Contains("BallItem(Clone)/Price/Text: " + (points < 100 ? "100" : "15,000"), run.Output);
        // Each rejected row lacks exactly one resource: 20,000 cash with 50 points lacks points,
        // and 10,000 cash with 150 points lacks cash.
        Assert.Equal(bought ? "0,2" : "0", run.Profile.GetProperty("OpenBalls").GetString());
        Assert.Equal(bought ? cash - 15000 : cash, run.Profile.GetProperty("Cash").GetInt32());
        // The bought row leaves 15,000 − 15,000 = 0, and the custom format "#,##" renders zero as
        // an empty string, so "0" is written out literally.
        Assert.Contains("TotalCash/CashText: " + (bought ? "0" : cash.ToString("#,##")) + "\n", run.Output);
    }

    [Fact]
    public void RoomSelectorShowsTheRoomsAndOpensItsDialogs()
    {
        var run = new Run("wait 2;click OneToOneButton;wait 1;show;click FreeCash;wait 1;click DailyBonus/Collect;click FreeCashDialog(Clone)/Back;wait 1;show;"
            + "click Balls;wait 1;show;key Escape;wait 1;click Back;wait 1");
        Assert.Contains("Canvas/Room3/Header/Title: Royal Lanes", run.Output);
        Assert.Contains("Canvas/Room3/CashPrize: 100,000", run.Output);
        Assert.Contains("Canvas/Room3/PointsPrize: 1,000", run.Output);
        Assert.Contains("Canvas/Room3/Fees/FeeText: 50,000", run.Output);
        // The room selector shows the 21,000 balance after the daily bonus is collected from its
        // own Free Cash dialog.
        Assert.Contains("Canvas/CashText: 21,000", run.Output);
        Assert.Contains("ShopDialog(Clone)/Header/TotalCash/CashText: 21,000", run.Output);
        // Going back plays the click sound and then loads the menu scene, with no output between
        // them.
        Assert.Contains("> click Back\nsound ClickSound 1\nscene MenuScene", run.Output);
    }

    [Theory]
    [InlineData(500, "Room0", true)]
    [InlineData(499, "Room0", false)]
    [InlineData(20000, "Room3", false)]
    public void RoomEntersWhenTheCashCoversTheFee(int cash, string room, bool enters)
    {
        var run = new Run("wait 2;click OneToOneButton;wait 1;click " + room + ";wait 1", prefs: Run.Profiled(new { Cash = cash }));
        // Entry is allowed when cash equals the fee: 500 enters Room0 but 499 does not, and 20,000
        // falls short of Room3's 50,000 fee.
        Assert.Equal(enters, run.Output.Contains("scene GameScene"));
    }
}
