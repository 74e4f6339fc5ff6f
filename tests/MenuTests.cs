// The start, the menu and its dialogs, the ads and the back key, played through the built player.
using System.Text.RegularExpressions;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Counts literal, non-overlapping occurrences; Regex.Escape keeps characters such as '(' or
    /// '.' from acting as pattern syntax.
    /// </summary>
    static int Count(string text, string part) { return Regex.Matches(text, Regex.Escape(part)).Count; }

    [Fact]
    public void StartLoadsTheMenuWithTheFreshProfileAndShowsTheSplashOnce()
    {
        var run = new Run("wait 3;show;click OneToOneButton;wait 1;click Back;wait 1");
        Assert.Contains("scene PreloaderScene", run.Output);
        Assert.Contains("Canvas/TopPanel/CashText: 20,000", run.Output);
        Assert.Contains("Canvas/TopPanel/PointsText: 0", run.Output);
        // Music starts once for each menu load, first at the start and again after Back from the
        // one-to-one screen, while the splash ad shows only at the start.
        Assert.Equal(2, Count(run.Output, "sound MenuMusic 1"));
        Assert.Equal(1, Count(run.Output, "ad splash"));
    }

    [Fact]
    public void MenuShowsTheChosenBallAndOpensTheMoreGamesPages()
    {
        var run = new Run("wait 2;show;click MoreGamesButton;click DeveloperButton", prefs: Run.Profiled(new { UserBall = 1, OpenBalls = "0,1" }));
        Assert.Contains("GuiBall [texture Ball1]", run.Output);
        Assert.Contains("url https://example.com/more-games/android", run.Output);
        Assert.Contains("url https://play.google.com/store/apps/dev?id=0000000000000000000", run.Output);
    }

    [Fact]
    public void ChangeBallStepsThroughTheOwnedBallsAndWraps()
    {
        var run = new Run("wait 2;show;click NextBall;show;click NextBall;show;click PreviousBall;show", prefs: Run.Profiled(new { OpenBalls = "0,2" }));
        // The first menu scene line comes from loading, so the four show dumps are at 2 to 5: with
        // balls 0 and 2 owned, Next goes from 0 to 2, skipping 1, the second Next wraps to 0, and
        // Previous wraps back to 2, which is saved.
        string[] shows = run.Output.Split("scene MenuScene");
        Assert.Contains("ChangeBallPanel/NextBall [button]", shows[2]);
        Assert.Contains("GuiBall [texture Ball2]", shows[3]);
        Assert.Contains("GuiBall [texture Ball0]", shows[4]);
        Assert.Contains("GuiBall [texture Ball2]", shows[5]);
        Assert.Equal(2, run.Profile.GetProperty("UserBall").GetInt32());
    }

    [Fact]
    public void ChangeBallWithOneBallOwnedHidesTheSwitcher()
    {
        var run = new Run("wait 2;show");
        // A fresh profile owns one ball, so no NextBall button is listed.
        Assert.DoesNotContain("NextBall", run.Output);
    }

    [Fact]
    public void SettingsAreHeardAtOnceAndSavedOnClose()
    {
        // The prefs hold MusicVolume alone, with no saved profile; the slider starts at 0.75, and
        // moving it sets the music volume at once.
        var run = new Run("wait 2;click SettingsButton;wait 1;show;slide MusicSlider 0.5;slide SoundSlider 0.25;toggle HumanVoice off;click Back;wait 1",
            prefs: "{\"MusicVolume\":0.75}");
        Assert.Contains("MusicSlider [slider 0.75]", run.Output);
        Assert.Contains("volume MenuMusic 0.5", run.Output);
        Assert.Equal(0.5, run.Prefs.GetProperty("MusicVolume").GetDouble());
        Assert.Equal(0.25, run.Prefs.GetProperty("SoundsVolume").GetDouble());
        Assert.Equal(0, run.Prefs.GetProperty("HumanVoice").GetInt32());

        // A second run reads the file the first run saved: the music starts at 0.5 and the voice
        // toggle is off.
        var next = new Run("wait 2;click SettingsButton;wait 1;show", prefs: System.IO.File.ReadAllText(run.PrefsPath));
        Assert.Contains("sound MenuMusic 0.5", next.Output);
        Assert.Contains("HumanVoice [toggle off]", next.Output);
    }

    [Fact]
    public void ProfileShowsTheStatsAndTheConnectButtonAndClosesByTheBackKey()
    {
        var run = new Run("wait 2;click ProfileButton;wait 1;show;key Escape;wait 1;show",
            prefs: Run.Profiled(new { Points = 120, Cash = 7000, Winings = 3, Played = 4, BestRecord = 88 }));
        // Winings 3 of Played 4 shows as 75%; the other fields print as stored.
        Assert.Contains("ProfileDialog(Clone)/ProfileStats: 120 | 7000 | 3 | 4 | 75% | 88", run.Output);
        Assert.Contains("ProfileDialog(Clone)/FBConnect [button]", run.Output);
        Assert.DoesNotContain("UserRank", run.Output);
        // Back appears only in the first dump, so Escape closed the dialog before the second show.
        Assert.Equal(1, Count(run.Output, "ProfileDialog(Clone)/Back"));
    }

    [Theory]
    [InlineData(0, 1, "0%")]
    [InlineData(1, 200, "0.5%")]
    public void ProfileWinRateKeepsItsLeadingZero(int wins, int played, string rate)
    {
        var run = new Run("wait 2;click ProfileButton;wait 1;show", prefs: Run.Profiled(new { Winings = wins, Played = played }));
        Assert.Contains(" | " + played + " | " + rate + " | ", run.Output);
    }

    [Fact]
    public void SettingsClosedByTheBackKeyKeepTheMovedValues()
    {
        // Escape saves the moved values just as Back does.
        var run = new Run("wait 2;click SettingsButton;wait 1;slide MusicSlider 0.5;slide SoundSlider 0.25;toggle HumanVoice off;key Escape;wait 1");
        Assert.Equal(0.5, run.Prefs.GetProperty("MusicVolume").GetDouble());
        Assert.Equal(0.25, run.Prefs.GetProperty("SoundsVolume").GetDouble());
        Assert.Equal(0, run.Prefs.GetProperty("HumanVoice").GetInt32());
    }

    [Fact]
    public void BackKeyInTheMenuShowsALoadedAdThenQuits()
    {
        var run = new Run("wait 2;key Escape;wait 1;key Escape;wait 1;show");
        // The first Escape shows the full-page ad and the second quits; the later show is never
        // echoed, so nothing after the quit is read.
        Assert.Contains("> key Escape\nad show FULLPAGE on back\n> wait 1\n> key Escape\nquit", run.Output);
        Assert.DoesNotContain("> show", run.Output);
    }

    [Fact]
    public void ConnectingToFacebookPaysTheConnectBonusOnce()
    {
        // Collect is clicked twice, yet cash rises by 10,000 only once, from 20,000 to 30,000;
        // afterwards the free-cash dialog lists the daily bonus and no connect button, and the
        // profile shows UserRank and no FBConnect.
        var run = new Run("wait 2;click FreeCashButton;wait 1;click ConnectFB/Collect;wait 3;show;click CollectButton;click CollectButton;wait 2;show;"
            + "click FreeCashButton;wait 1;show;click FreeCashDialog(Clone)/Back;wait 1;click ProfileButton;wait 1;show");
        Assert.Contains("> click ConnectFB/Collect\nfacebook login\nscene PreloaderScene", run.Output);
        Assert.Contains("CollectDialog(Clone)/CollectPanel/CollectButton/Text: 10,000", run.Output);
        Assert.Contains("Canvas/TopPanel/CashText: 30,000", run.Output);
        Assert.Equal(30000, run.Profile.GetProperty("Cash").GetInt32());
        Assert.Contains("FreeCashDialog(Clone)/DailyBonus/Collect", run.Output);
        Assert.DoesNotContain("ConnectFB/Collect [button]", run.Output);
        Assert.Contains("ProfileDialog(Clone)/UserRank", run.Output);
        Assert.DoesNotContain("FBConnect", run.Output);
    }
}
