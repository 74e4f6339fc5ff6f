// The bowling lane, the pause dialog and the result screen, played through the built player.
using System.Linq;
using Xunit;

public class LaneTests
{
    /// <summary>
    /// Practice prefix; Run turns each ';' into an input line, so a test's own commands follow it
    /// in order.
    /// </summary>
    const string Practice = "wait 2;click PracticeButton;wait 1.5;";
    const string OneToOne = "wait 2;click OneToOneButton;wait 1;click Room0;wait 1;";
    // A roll into the pocket, just right of the head pin, knocks all ten down.
    const string Strike = "drag 360 200 370 200 0.2;drag 360 200 360 700;";

    /// <summary>
    /// Value of the last printed line for the path, with the path and ': ' cut off:
    /// 'Canvas/GuiMessage:  x 7' gives ' x 7', keeping its leading space. Last throws when no line
    /// matches, so a path that was never printed fails the test.
    /// </summary>
    static string Last(Run run, string path)
    {
        return run.Output.Split('\n').Last(l => l.StartsWith(path + ": ")).Substring(path.Length + 2);
    }

    [Fact]
    public void PracticeRollCountsThePinsAndTheTurnsLeft()
    {
        // The first show comes before the roll and the second five seconds after it; Last reads
        // the later one.
        var run = new Run(Practice + "show;drag 360 200 360 700;wait 5;show");
        Assert.Contains("Canvas/GuiMessage: Let's Bowl!", run.Output);
        Assert.Contains("Canvas/TurnsLeftPanel/TurnsLeftText: Turns: 10", run.Output);
        Assert.Contains("sound ShootSound 1", run.Output);
        Assert.Contains("sound Pins7 1", run.Output);
        Assert.Equal(" x 7", Last(run, "Canvas/GuiMessage"));
        Assert.Equal("7", Last(run, "Canvas/PlayerPanel/PlayerScore"));
        Assert.Equal("Turns: 9", Last(run, "Canvas/TurnsLeftPanel/TurnsLeftText"));
    }

    /// <summary>
    /// Turns drop from 10 to 8 after a strike or a finished spare and to 9 after a lone gutter
    /// ball; clearing the rack on a second roll counts as SPARE.
    /// </summary>
    [Theory]
    [InlineData(Strike, "STRIKE", "Pins10", "Turns: 8")]
    [InlineData("drag 360 200 330 700;wait 5;drag 360 200 360 700;", "SPARE", "Pins11", "Turns: 8")]
    [InlineData("drag 360 200 700 400;", "Gutter Ball", "Pins0", "Turns: 9")]
    [InlineData("drag 360 200 700 400;wait 5;" + Strike, "SPARE", "Pins11", "Turns: 8")]
    [InlineData("wait 11.5;drag 360 200 360 700;", "Gutter Ball", "Pins0", "Turns: 9")]
    public void PracticeRollsAreScoredByTheirRule(string rolls, string message, string voice, string turnsLeft)
    {
        var run = new Run(Practice + rolls + "wait 5;show");
        Assert.Equal(message, Last(run, "Canvas/GuiMessage"));
        Assert.Contains("sound " + voice + " 1", run.Output);
        Assert.Equal(turnsLeft, Last(run, "Canvas/TurnsLeftPanel/TurnsLeftText"));
        // Only the case that waits 11.5 s has no ShootSound: that wait loses the shot as a gutter
        // ball, and the late swipe throws nothing.
        Assert.Equal(!rolls.StartsWith("wait"), run.Output.Contains("sound ShootSound"));
    }

    [Fact]
    public void PracticeGameEndsWithTheSinglePanelAndSavesTheBestRecord()
    {
        // Five strikes end the practice game: 5 x 10 gives the 50 shown, while the panel's Best
        // still shows the stored 30 and the saved record becomes 50.
        var run = new Run(Practice + string.Concat(Enumerable.Repeat(Strike + "wait 5;", 5)) + "wait 3;show;click PlayAgainButton;wait 1",
            prefs: Run.Profiled(new { BestRecord = 30 }));
        Assert.Equal("GAME OVER", Last(run, "Canvas/TurnPanel/TurnText"));
        Assert.Contains("Canvas/GameOver_SinglePanel/Score: Score: 50", run.Output);
        Assert.Contains("Canvas/GameOver_SinglePanel/BestScore: Best: 30", run.Output);
        Assert.Equal(50, run.Profile.GetProperty("BestRecord").GetInt32());
        Assert.Contains("> click PlayAgainButton\nscene GameScene", run.Output);
    }

    /// <summary>
    /// The first case drags the ball toward screen x 700 (world x 1.7 by the camera's rule), then
    /// swipes from x 460 (world x 0.5), where the ball must be for the roll to take one pin; the
    /// second, a 90-pixel swipe, never rolls.
    /// </summary>
    [Theory]
    [InlineData("drag 360 200 700 200 0.4;drag 460 200 460 700;", " x 1")]
    [InlineData("drag 360 200 360 290;", "Let's Bowl!")]
    public void DraggingTheBallMovesItWithinTheLaneAndShortSwipesDoNotRoll(string input, string message)
    {
        var run = new Run(Practice + input + "wait 5;show");
        Assert.Equal(message, Last(run, "Canvas/GuiMessage"));
    }

    [Fact]
    public void OneToOneTurnPassesToTheComputerAndBack()
    {
        var run = new Run(OneToOne + "show;wait 15;show;" + Strike + "wait 6;show");
        // Loading prints one 'scene GameScene' line before the dumps, so skipping two chunks
        // leaves the three show dumps in order.
        string[] shows = run.Output.Split("scene GameScene\n").Skip(2).ToArray();
        Assert.Contains("TurnText: Rival Turn", shows[0]);
        Assert.Contains("TurnText: Your Turn", shows[1]);
        Assert.Contains("RivalPanel/RivalScore: 10", shows[1]);
        Assert.Contains("TurnText: Rival Turn", shows[2]);
        Assert.Contains("PlayerPanel/PlayerScore: 10", shows[2]);
    }

    /// <summary>
    /// Seed 7 makes the player win and be paid: 20,000 starting cash plus 1,000 is 21,000, with 10
    /// points and one win; seed 1 makes the player lose and pay the 500 fee, leaving 19,500.
    /// </summary>
    [Theory]
    [InlineData(7, "MenuButton", 21000, 10, 1, 50, "MenuScene")]
    [InlineData(1, "PlayAgainButton", 19500, 0, 0, 39, "RoomSelectorScene")]
    public void ResultScreenPaysTheWinnerOrTakesTheFee(int seed, string button, int cash, int points, int wins, int best, string next)
    {
        string rolls = string.Concat(Enumerable.Repeat(Strike + "wait 1;", 80));
        var run = new Run(OneToOne + rolls + "wait 5;show;click " + button + ";wait 1", seed);
        Assert.Contains("scene GameOverScene", run.Output);
        Assert.Contains("Canvas/AwardsPanel/Buttons/" + button + " [button]", run.Output);
        Assert.Contains("Canvas/WinnerText: WINNER", run.Output);
        Assert.Contains("log Game Over Ads here\nad show REWARDED_VIDEO", run.Output);
        Assert.Equal(cash, run.Profile.GetProperty("Cash").GetInt32());
        Assert.Equal(points, run.Profile.GetProperty("Points").GetInt32());
        Assert.Equal(wins, run.Profile.GetProperty("Winings").GetInt32());
        Assert.Equal(2, run.Profile.GetProperty("Played").GetInt32());
        Assert.Equal(best, run.Profile.GetProperty("BestRecord").GetInt32());
        Assert.Contains("> click " + button + "\nscene " + next, run.Output);
    }

    [Theory]
    [InlineData(Practice, "MenuScene")]
    [InlineData(OneToOne, "GameOverScene")]
    public void PauseShowsAVideoAdAndLeaves(string start, string left)
    {
        var run = new Run(start + "click PauseButton;wait 15;show;click ContinueBtn;wait 1;show;click PauseButton;wait 1;click LeaveBtn;wait 1");
        // The log and ad lines follow the echo of 'wait 15', so the ad comes during the pause, not
        // on the click.
        Assert.Contains("> click PauseButton\n> wait 15\nlog Game Pause Add here\nad show REWARDED_VIDEO", run.Output);
        // Neither the shot timer nor the computer rolls while the game is paused.
        Assert.DoesNotContain("sound Pins", run.Output.Substring(0, run.Output.IndexOf("> click ContinueBtn")));
        Assert.Contains("Canvas/PausePanel/PauseDialog/LeaveBtn [button]", run.Output);
        string continued = run.Output.Substring(run.Output.IndexOf("> click ContinueBtn"));
        Assert.DoesNotContain("PausePanel", continued.Substring(0, continued.IndexOf("> click PauseButton")));
        Assert.Contains("scene " + left, run.Output);
    }
}
