/*
 * Scripts the survival lobby, match and game over panel through GameRun: each test joins by
 * clicking Canvas/NMPlayer six times, then runs its commands with a fixed --seed. The result is
 * the host's text output, which GameRun.Shows splits so each show command's dump can be checked by
 * index, while prefs prints the saved values such as PlayerCoins and PLAY_NM_TIMES. Coin balances
 * are preset through GameRun.Prefs so purchases and rewards can be checked against exact totals.
 */
using System.Text.RegularExpressions;

// The survival lobby, match and game over (and the kill hints of the classic match), driven through the host as a player does.
public class SurvivalTests
{
    /// <summary>
    /// Every test in this class reaches the lobby with these six clicks.
    /// </summary>
    const string Six = "click Canvas/NMPlayer; click Canvas/NMPlayer; click Canvas/NMPlayer; click Canvas/NMPlayer; click Canvas/NMPlayer; click Canvas/NMPlayer; ";
    /// <summary>
    /// Enter wraps Six in one-second waits before and after.
    /// </summary>
    const string Enter = "wait 1; " + Six + "wait 1; ";
    const string Coins = "\"PlayerCoins\": 200, \"PlayerCoins_update\": 1";

    /// <summary>
    /// Runs Enter plus the commands with the given seed, so the same match plays out on every run;
    /// prefs is passed through GameRun.Prefs.
    /// </summary>
    static string Survive(int seed, string commands, string prefs = "") { return GameRun.Run(Enter + commands, GameRun.Prefs(prefs), "--seed " + seed); }

    [Fact]
    public void LobbyShowsHelpOnTheFirstVisitCountsPlayersThenStarts()
    {
        // Heading up for 12 s ends the match and Replay returns to the lobby; the first dump shows
        // 1 of 10 players and the help panel, the second, 4 s after closing help, shows more
        // players, and 6 s later the NMGame scene is running.
        string output = Survive(5, "axis 0 1; wait 12; click Canvas/NMGameOverPanel/Replay; wait 0.5; show Canvas; click Canvas/HelpPanel/Close; wait 4; show Canvas; wait 6; show GameManager; prefs");
        string[] shows = GameRun.Shows(output);
        Assert.Contains("Current \"1\"\n  Total \"/10\"", shows[0]);
        Assert.Contains("HelpPanel", shows[0]);
        // MatchTests.Num reads the number shown after the Current label.
        Assert.True(MatchTests.Num(shows[1], "Current") > 1);
        Assert.DoesNotContain("HelpPanel", shows[1]);
        Assert.Contains("scene NMGame", shows[2]);
        Assert.Contains("\"PLAY_NM_TIMES\": 1", output);
        // A preset PLAY_NM_TIMES of 1 makes the lobby open without the help panel.
        string again = Survive(5, "axis 0 1; wait 12; click Canvas/NMGameOverPanel/Replay; wait 0.5; show Canvas", "\"PLAY_NM_TIMES\": 1");
        Assert.DoesNotContain("HelpPanel", GameRun.Shows(again)[0]);
    }

    [Fact]
    public void SurvivalMatchCountsSurvivorsSellsPropsAndWarnsOfThePoison()
    {
        // 70 coins buy Treatment, Magnet and Invincible exactly; the second Magnet click comes
        // while its cooldown fill shows and buys nothing, so only one ByCoin / Magnet line
        // appears, and 16.5 s later PoisonHint counts down 2 s.
        string output = Survive(5, "show Canvas; click OverlayCanvas/Treatment; click OverlayCanvas/Magnet; click OverlayCanvas/Invincible; wait 0.5; show OverlayCanvas/Magnet; "
            + "click OverlayCanvas/Magnet; wait 5; show OverlayCanvas/Magnet; wait 11.5; show Canvas/PoisonHint; prefs", "\"PlayerCoins\": 70, \"PlayerCoins_update\": 1");
        string[] shows = GameRun.Shows(output);
        Assert.Contains("Survival \"9\"", shows[0]);
        Assert.Contains("Tips \"Tip：", shows[0]);
        Assert.Single(Regex.Matches(output, "ByCoin / Magnet"));
        Assert.Contains("ByCoin / Treatment", output);
        Assert.Contains("ByCoin / Invincible", output);
        Assert.Contains("CD [fill", shows[1]);
        Assert.Contains("Coin\n", shows[2]);
        Assert.Contains("Text \"The poison spreads in 2 s\"", shows[3]);
        Assert.Contains("\"PlayerCoins\": 0", output);
    }

    [Fact]
    public void AIPropPickupsGiveTheirProps()
    {
        const string viper = "call Snakes/Viper ";
        // Calls on the AI snake Viper; the asserts check only the calls after each setter: with
        // propBomb set to 1, UseTreatment returns False and UseBomb True, and with propTreatment
        // set to 1, UseTreatment returns True.
        string output = Survive(5, "wait 1; " + viper + "NMAIController.UseTreatment; " + viper + "NMAIController.UseTreatment; " + viper + "NMAIController.UseBomb; wait 1.1; "
            + viper + "Snake.set_propBomb 1; " + viper + "NMAIController.UseTreatment; " + viper + "NMAIController.UseBomb; show Bomb(Clone); "
            + viper + "Snake.set_propTreatment 1; " + viper + "NMAIController.UseTreatment");
        Assert.Contains("set_propBomb 1\n> " + viper + "NMAIController.UseTreatment\nFalse\n> " + viper + "NMAIController.UseBomb\nTrue\n", output);
        Assert.Contains("set_propTreatment 1\n> " + viper + "NMAIController.UseTreatment\nTrue\n", output);
    }

    [Fact]
    public void BombKillShowsKillAndComboHintsAndCountsTheKill()
    {
        // With seed 3 and 200 coins, the bomb kill shows the kill, combo and feed hints, counts
        // one kill and leaves the balance at 170.
        string output = Survive(3, "click OverlayCanvas/Bomb; wait 3.4; show Canvas", Coins);
        Assert.Matches("【Noodle】 killed by 【Guest\\d+】", output);
        Assert.Contains("KillsHint(Clone) \"Noodle\"", output);
        Assert.Contains("ComboHint(Clone)\n      Text \"Kill!\"", output);
        Assert.Contains("Kills \"1\"", output);
        Assert.Matches("KillHint \"Guest\\d+ killed Noodle\"", output);
        Assert.Contains("Coins \"170\"", output);
    }

    [Fact]
    public void PoisonCostsLengthOutsideTheCircle()
    {
        // Seed 176 with MatchTests.Loops(5) before the first dump, then one second each right, up
        // and left; the second dump must show LostLife and a length more than 3 below the first,
        // with no kill message naming a Guest.
        string output = GameRun.Run("wait 1; " + Six + "wait 0.1; " + MatchTests.Loops(5) + "show Canvas; axis 1 0; wait 1; axis 0 1; wait 1; axis -1 0; wait 1; show Canvas",
            GameRun.Prefs(""), "--seed 176");
        string[] shows = GameRun.Shows(output);
        Assert.DoesNotContain("LostLife", shows[0]);
        Assert.Contains("LostLife", shows[1]);
        Assert.True(MatchTests.Num(shows[1], "\n  Length") < MatchTests.Num(shows[0], "\n  Length") - 3);
        Assert.DoesNotContain("【Guest", output);
    }

    [Fact]
    public void SurvivalGameOverPaysByRankAndGoesHome()
    {
        // Dying after 12 s gives rank 9, a reward of 0 and the loss title; set_rank 1 switches the
        // panel to the winner title and a 100-coin reward, which prefs shows as saved before Home
        // loads the Home scene.
        string output = Survive(5, "axis 0 1; wait 12; show Canvas/NMGameOverPanel; click Canvas/NMGameOverPanel/Share; call Canvas/NMGameOverPanel NMGameOverPanel.set_rank 1; wait 2; show Canvas/NMGameOverPanel; prefs; click Canvas/NMGameOverPanel/Home; wait 1; show GameManager");
        string[] shows = GameRun.Shows(output);
        Assert.Contains("Title \"Better luck next time\"", shows[0]);
        Assert.Contains("Rank \"Rank 9\"", shows[0]);
        Assert.Contains("Reward \"0\"", shows[0]);
        Assert.Contains("EzShareNative: share text", output);
        Assert.Contains("Title \"Winner winner!\"", shows[1]);
        Assert.Contains("Reward \"100\"", shows[1]);
        Assert.Contains("\"PlayerCoins\": 100", output);
        Assert.Contains("scene Home", shows[2]);
    }
}
