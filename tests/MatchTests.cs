/*
 * Plays classic matches through the host and checks the snake, the AI, skills, the boss and the
 * panels shown after death. Play always starts from Home and presses Play, with fixed prefs and a
 * seed chosen per test, so the same steering gives the same match each time. By default the prefs
 * mark the activity as ended; passing "" keeps the activity running, which brings in the boss and
 * the activity game-over panel. Steering is typed as axis commands. Dying is usually done by
 * holding one direction until the border is hit.
 */
using System.Linq;
using System.Text.RegularExpressions;

// The classic match, its boss and its game-over panels, driven through the host as a player does.
public class MatchTests
{
    /// <summary>
    /// Steers right, up, left and down for one second each, a closed square that keeps the snake
    /// moving without reaching the border.
    /// </summary>
    public const string Loop = "axis 1 0; wait 1; axis 0 1; wait 1; axis -1 0; wait 1; axis 0 -1; wait 1; ";
    const string Ended = "\"is_activity_end\": 1";

    public static string Loops(int n) { return string.Concat(Enumerable.Repeat(Loop, n)); }

    /// <summary>
    /// Reads the first number shown in quotes after the label. The regex has no anchor, so a
    /// leading "\n  " can pin the label to a top-level canvas node.
    /// </summary>
    public static int Num(string text, string label) { return int.Parse(Regex.Match(text, label + " \"(\\d+)\"").Groups[1].Value); }

    /// <summary>
    /// Opens Home, waits a second for start-up, then presses Play before the given commands.
    /// </summary>
    public static string Play(int seed, string commands, string prefs = Ended) { return GameRun.Run("wait 1; click Canvas/Play; " + commands, GameRun.Prefs(prefs), "--seed " + seed); }

    [Fact]
    public void SteeredSnakeEatsAndRanksWhileAISnakesDieAndAreReborn()
    {
        string output = Play(22, Loops(5) + "show Canvas");
        // Five loops of eating must grow the snake past 5 and give it a score.
        Assert.True(Num(output, "\n  Length") > 5 && Num(output, "\n  Score") > 0);
        Assert.Matches("Guest\\d+\n      Rank \"\\d\"\n      Name \"Guest", output);
        Assert.Contains("Top1", output);
        // Takes the first snake reported killed and requires that name to appear later as a killer
        // too, so it came back after dying. The player's Guest name must never be the one killed.
        string dead = Regex.Match(output, "【(.+?)】 killed by").Groups[1].Value;
        Assert.Contains("killed by 【" + dead + "】", output);
        Assert.DoesNotContain("【Guest", output);
    }

    [Fact]
    public void SneakAISneaksPastNearBodies()
    {
        // Sixteen dumps, 0.25 s apart, cover the four seconds spent in each direction.
        string watch = string.Concat(Enumerable.Repeat("wait 0.25; show Snakes; ", 16));
        string output = Play(1, string.Concat(new[] { "1 0", "0 1", "-1 0", "0 -1" }.Select(a => "axis " + a + "; " + watch)));
        Assert.Contains("Head(Clone) [alpha 0.50]", output);
    }

    [Fact]
    public void BorderHitEndsTheGameWithoutAKiller()
    {
        // Heading up into the border for six seconds kills the player with no killer named. The
        // game over shows a zero score and counts one play.
        string output = Play(1, "axis 0 1; wait 6; show Canvas/GameOverPanel; prefs");
        Assert.DoesNotContain("killed by", output);
        Assert.Contains("GameOverPanel\n  Score \"0\"", output);
        Assert.Contains("\"PLAY_TIMES\": 1", output);
    }

    [Fact]
    public void CannonHeldOnTheSkillButtonFiresOnRelease()
    {
        // Rush and cannon are owned and skill 1 is chosen, so the skill button shows the cannon. A
        // Guest entry is listed under Bullets at 0.3 s and 2 s into the hold, and none 8 s after
        // release.
        string output = Play(6, Loops(3) + "show Canvas/OperationPanel; press Skill; wait 0.3; show Bullets; wait 2; show Bullets; release Skill; wait 8; show Bullets",
            Ended + ", \"SkillRush\": 1, \"SkillCannon\": 1, \"PlayerSkill\": 1");
        string[] shows = GameRun.Shows(output);
        Assert.Contains("SkillButton [sprite cannon]", shows[0]);
        Assert.Contains("\n  Guest", shows[1]);
        Assert.Contains("\n  Guest", shows[2]);
        Assert.DoesNotContain("\n  Guest", shows[3]);
    }

    [Fact]
    public void FreeTrialOfSneakEndsAndItsPurchaseIsDeclined()
    {
        const string die = "axis 0 1; wait 20; ";
        // The first death offers a trial of sneak. After two more deaths the trial ends, the
        // purchase fails offline, and closing the panel falls back to rush. Sneak is never saved
        // as owned.
        string output = Play(1, die + "wait 40; click Canvas/GameOverPanel/Replay; click Canvas/FreeTrialPanel/Try; wait 0.5; show Canvas/OperationPanel; "
            + die + "click Canvas/GameOverPanel/Replay; " + die + "click Canvas/FreeTrialEndsPanel/Buy; show Canvas/FreeTrialEndsPanel; click Canvas/FreeTrialEndsPanel/Close; wait 0.5; show Canvas; prefs");
        string[] shows = GameRun.Shows(output);
        Assert.Contains("SkillButton [sprite sneak]", shows[0]);
        Assert.Contains("purchase trial skill cannon failed", output);
        Assert.Contains("Buy [button]", shows[1]);
        Assert.Contains("SkillButton [sprite rush]", shows[2]);
        Assert.Contains("GameOverPanel", shows[2]);
        Assert.DoesNotContain("SkillSneak", output);
    }

    [Fact]
    public void GameOverOpensTheCageDrawThenPaysAndKeepsTheBestScore()
    {
        // The activity is kept running, so after the cage prize the activity game-over panel shows
        // Replay. The prize amount is read from the log and must equal the saved coins.
        string output = Play(60, Loops(8) + "axis 0 1; wait 12; show CameraCanvas; click CameraCanvas/CagePanel/CageOpenButton; wait 12; "
            + "click Canvas/PrizePanel/EndPanel; show Canvas/ActivityGameOverPanel; prefs", "");
        Assert.Contains("CagePanel\n    Cage\n", output);
        string coins = Regex.Match(output, "PrizeResult / Coin / (\\d+)").Groups[1].Value;
        Assert.Contains("\"PlayerCoins\": " + coins + ",", output);
        Assert.Contains("\"OPEN_CAGE_COUNT\": 1", output);
        Assert.Matches("\"BestScore\": [1-9]", output);
        Assert.Contains("Replay [button]", GameRun.Shows(output)[1]);
    }

    [Fact]
    public void ReviveByCoinsOrTheCountdownRunsOut()
    {
        const string coins = "\"PlayerCoins\": 500, \"PlayerCoins_update\": 1";
        // With 500 coins, reviving costs 50.
        string paid = GameRun.Run("wait 10; click Canvas/Play; axis 0 1; wait 6; show Canvas/RevivePanel; click Canvas/RevivePanel/CoinRelive; wait 1; show Canvas; prefs", GameRun.Prefs(coins), "--seed 1");
        Assert.Contains("RevivePanel\n  Title \"Revive?\"", paid);
        Assert.DoesNotContain("GameOverPanel", GameRun.Shows(paid)[1]);
        Assert.Contains("\"PlayerCoins\": 450", paid);
        // Waiting 11.5 s after death lets the revive countdown run out. The activity panel
        // follows, and the coins stay at 500.
        string late = GameRun.Run("wait 10; click Canvas/Play; axis 0 1; wait 11.5; show Canvas; prefs", GameRun.Prefs(coins), "--seed 1");
        Assert.Contains("ActivityGameOverPanel", late);
        Assert.DoesNotContain("RevivePanel", GameRun.Shows(late)[0]);
        Assert.Contains("\"PlayerCoins\": 500", late);
    }

    [Fact]
    public void IPhoneRatePromptLeftTooSoonIsCancelledThenGameOverShows()
    {
        const string die = "axis 0 1; wait 9; ";
        // On iPhone the rate prompt appears after the third death. Leaving and coming back at once
        // cancels it, and the game-over panel is then shown.
        string output = GameRun.Online("wait 1; click Canvas/Play; " + die + "click Canvas/GameOverPanel/Replay; " + die + "click Canvas/GameOverPanel/Replay; " + die
            + "click Canvas/RateForRewardPanel/InnerPanel/Rate; pause; resume; wait 1; show Canvas", null, GameRun.Prefs(Ended), "--seed 1 --platform IPhonePlayer");
        string failed = output.Substring(output.IndexOf("Rate / Failed"));
        Assert.Contains("Click / Cancel", failed);
        Assert.Contains("\n  GameOverPanel", failed);
    }

    [Fact]
    public void SkinPickerUnlocksWithCoinsAndReplaysInIt()
    {
        // Scrolling the skin picker to 0.3 lands on the orange skin, which costs 300. With 500
        // coins that leaves 200, the skin is owned and it is worn on replay.
        const string picker = "axis 0 1; wait 6; scroll Canvas/GameOverPanel/SkinPanel/Scrollbar 0.3; wait 0.5; show Canvas/GameOverPanel/Unlock; click Canvas/GameOverPanel/Unlock; ";
        string bought = Play(1, picker + "click Canvas/GameOverPanel/Replay; wait 1; prefs", Ended + ", \"PlayerCoins\": 500, \"PlayerCoins_update\": 1");
        Assert.Contains("Cost \"300\"", bought);
        Assert.Contains("\"orange\": 1", bought);
        Assert.Contains("\"PlayerSkin\": \"orange\"", bought);
        Assert.Contains("\"PlayerCoins\": 200", bought);
        // With 100 coins the unlock shows NotEnoughCoin and saves nothing.
        string poor = Play(1, picker + "show Canvas", Ended + ", \"PlayerCoins\": 100, \"PlayerCoins_update\": 1");
        Assert.Contains("NotEnoughCoin", GameRun.Shows(poor)[1]);
        Assert.DoesNotContain("\"orange\"", poor);
    }

    [Fact]
    public void BraveModeArmsEveryAIAndTreasureFoodPaysCoins()
    {
        string brave = GameRun.Run("wait 1; type Canvas/Nickname snakebrave; click Canvas/Play; wait 0.2; show Canvas/Toast(Clone); wait 12; show Bullets", GameRun.Prefs("\"is_activity_end\": 1"), "--seed 3");
        Assert.Contains("Brave mode: every snake has a cannon!", brave);
        // In brave mode at least three top-level nodes starting with a capital letter must be
        // listed under Bullets.
        Assert.True(Regex.Matches(GameRun.Shows(brave)[1], "\n  [A-Z]").Count >= 3);
        // In treasure mode, eating coins adds them as they are eaten, so the coins shown equal the
        // coins saved.
        string treasure = GameRun.Run("wait 1; type Canvas/Nickname snaketreasure; click Canvas/Play; " + Loops(3) + "show Canvas/Coins; prefs", GameRun.Prefs("\"is_activity_end\": 1"), "--seed 3");
        Assert.Contains("Coin / Gain", treasure);
        int coins = Num(treasure, "Coins");
        Assert.True(coins > 0);
        Assert.Contains("\"PlayerCoins\": " + coins + ",", treasure);
    }

    [Fact]
    public void BossComesAfterItsCountdownAndDropsAPuzzlePiece()
    {
        // With the activity running, the boss countdown reads 00:05 at 25 s and the boss is shown
        // six seconds later. After it dies it drops a puzzle piece, and picking up santa saves one
        // piece.
        string output = Play(2, "wait 25; show Canvas/BossInfo; show Canvas/BossHint; wait 6; show BossUi; wait 39; show Foods; call GameController GameController.PickupPuzzle santa; show Canvas/PuzzleItems; prefs", "");
        Assert.Contains("Time \"00:05\"", output);
        Assert.Contains("Text \"Boss将在5秒后出现\"", output);
        Assert.Contains("Blood [sprite blood3]", output);
        Assert.Contains("【[BOSS]】 killed by", output);
        Assert.Contains("\n  Puzzle", output);
        Assert.Contains("Image [sprite santa_puzzle]\n    Count \"x1\"", output);
        Assert.Contains("\"santa_piece\": 1", output);
    }

    [Fact]
    public void ActivityGameOverPostsTheLengthAndShowsZoomAndRank()
    {
        // The server's Zoom of 2 is shown on the panel as x2. The sent length must be acknowledged
        // with "christmas/send ok".
        string output = GameRun.Online("wait 1; click Canvas/Play; axis 0 1; wait 20; show Canvas/ActivityGameOverPanel", s => s.Zoom = 2, null, "--seed 2");
        Assert.Contains("christmas/send ok", output);
        Assert.Contains("Zoom \"x2\"", output);
        Assert.Contains("Number \"1\"", output);
    }
}
