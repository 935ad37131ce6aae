/*
 * Drives the Home scene through the host process and checks both what it shows and the prefs it
 * saves. Run starts offline: its proxy is a closed loopback port, so every server call fails.
 * Online starts an in-process game server first, and its setup callback can seed server state or
 * tune Config before the host starts. Each test sends a chain of typed commands. It then reads the
 * printed tree: a `show` dump lists a node name, then markers such as [button] or [sprite x], then
 * its text in quotes, with two spaces of indent per level. The `prefs` command prints the saved
 * JSON.
 */
using System;
using System.Text.RegularExpressions;

// The Home scene, its panels and the calls they reach, driven through the host as a player does.
public class HomeTests
{
    const string Home = "scene Home";

    // The game stores the sign day as DateTime(y, m, d).ToBinary(), which is its Ticks.
    static string SignPrefs(int count, int daysAgo, string more = "")
    {
        // Builds a prefs file that says the player signed in count days in a row, the last time
        // daysAgo days before today. Extra JSON members can follow in more, which must start with
        // a comma.
        return GameRun.Prefs("\"continuous_sign_count\": " + count + ", \"last_sign_time\": \"" + DateTime.Today.AddDays(-daysAgo).Ticks + "\"" + more);
    }

    static int Count(string text, string part)
    {
        // Escaping the part makes names such as "Toast(Clone)" or "recode/check" match literally.
        // Matches do not overlap, so "aa" counts once in "aaa".
        return Regex.Matches(text, Regex.Escape(part)).Count;
    }

    [Fact]
    public void StartLoadsThePlayerAndOpensTheSignPanel()
    {
        // Gives no prefs argument, so a new temp prefs file makes this a first launch: zero coins,
        // a generated Guest name, the sign panel open and a free case timer just under fifteen
        // minutes. The default skill and skin are saved as owned.
        string output = GameRun.Run("wait 1; show; prefs");
        Assert.Contains(Home, output);
        Assert.Contains("Coins \"0\"", output);
        Assert.Matches("Nickname \\[input \"Guest\\d+\"\\]", output);
        Assert.Contains("SignButton [button]\n        Text \"Sign in\"", output);
        Assert.Matches("FreeCase \\[button\\]\n    TimePanel\n      Timer \"14:\\d\\d\"\n    PopBg\n  RightPanel", output);
        Assert.Contains("\"SkillRush\": 1", output);
        Assert.Contains("\"green\": 1", output);
    }

    [Fact]
    public void SigningInPaysTheDaysCoins()
    {
        // Shows(output)[1] is the second dump, taken after the result panel is clicked away, so it
        // proves the sign panel closed.
        string output = GameRun.Run("wait 1; click Canvas/SignPanel/InnerPanel/SignButton; show Canvas/SignPanel/Panel; click Canvas/SignPanel/Panel; show Canvas; prefs");
        Assert.Contains("Desc \"x 100\"", output);
        Assert.DoesNotContain("SignPanel", GameRun.Shows(output)[1]);
        Assert.Contains("\"PlayerCoins\": 100", output);
        Assert.Contains("\"continuous_sign_count\": 1", output);
    }

    [Fact]
    public void SignInSkinOnlyWhileLockedAndCountStartsAgain()
    {
        const string sign = "wait 1; click Canvas/SignPanel/InnerPanel/SignButton; show Canvas/SignPanel/Panel; prefs";
        // Three signed days ending yesterday make today day 4. On day 4 the orange skin is given
        // and worn instead of coins. If orange is already owned, day 4 pays 300 coins instead.
        string day4 = GameRun.Run(sign, SignPrefs(3, 1));
        Assert.Contains("Head [sprite orange_head]", day4);
        Assert.Contains("\"PlayerSkin\": \"orange\"", day4);
        Assert.Contains("\"continuous_sign_count\": 4", day4);
        Assert.Contains("Desc \"x 300\"", GameRun.Run(sign, SignPrefs(3, 1, ", \"orange\": 1")));
        // A missed day (last sign two days ago) and a finished seven-day run both start again at
        // day 1, which pays 100 coins.
        foreach (var prefs in new[] { SignPrefs(3, 2), SignPrefs(7, 1) })
        {
            string again = GameRun.Run(sign, prefs);
            Assert.Contains("Desc \"x 100\"", again);
            Assert.Contains("\"continuous_sign_count\": 1", again);
        }
        // Already signed today (daysAgo 0), so the sign panel must not open.
        Assert.DoesNotContain("SignPanel", GameRun.Run("wait 1; show Canvas", SignPrefs(2, 0)));
    }

    [Fact]
    public void TypedNicknameIsKept()
    {
        string output = GameRun.Run("wait 1; type Canvas/Nickname Bob; prefs");
        Assert.Contains("\"PlayerName\": \"Bob\"", output);
    }

    [Fact]
    public void PasswordsSwitchTheMatchMode()
    {
        const string play = "; click Canvas/Play; wait 0.2; show Canvas; prefs";
        // Typing a password as the nickname switches the mode and shows its toast when Play is
        // pressed. The password is not saved as PlayerName.
        string brave = GameRun.Run("wait 1; type Canvas/Nickname snakebrave" + play);
        Assert.Contains("Brave mode: every snake has a cannon!", brave);
        Assert.DoesNotContain("\"PlayerName\": \"snakebrave\"", brave);
        Assert.Contains("Treasure mode: eat coins to earn them!", GameRun.Run("wait 1; type Canvas/Nickname snaketreasure" + play));
        // Typing an ordinary name after a password clears the mode again, so no toast appears.
        Assert.DoesNotContain("Toast", GameRun.Run("wait 1; type Canvas/Nickname snaketreasure; type Canvas/Nickname Bob" + play));
    }

    [Fact]
    public void SettingsSwitchSoundAndHandAndRestoreOnIPhone()
    {
        const string open = "wait 1; click Canvas/Setting; show Canvas/SettingPanel; ";
        // The default platform is not iPhone, so the settings panel has no RestorePurchase button.
        string android = GameRun.Run(open + "click Canvas/SettingPanel/InnerPanel/SoundSwitch; click Canvas/SettingPanel/InnerPanel/OperationSwitch; click Canvas/SettingPanel/InnerPanel/Close; show Canvas; prefs");
        Assert.Contains("soundSwitch -> False", android);
        Assert.Contains("\"OperationMode\": 1", android);
        Assert.DoesNotContain("RestorePurchase", android);
        Assert.DoesNotContain("SettingPanel", GameRun.Shows(android)[1]);
        // The third Run argument is appended to the host's command line. Here it makes the host
        // report IPhonePlayer, where the restore button exists.
        string iphone = GameRun.Run(open + "click Canvas/SettingPanel/InnerPanel/RestorePurchase", null, "--platform IPhonePlayer");
        Assert.Contains("Transactions restored: False", iphone);
    }

    [Fact]
    public void FreeCasePaysThePrizeAndStartsTheTimerAgain()
    {
        // Storing long.MinValue as the last free case time puts it as far in the past as possible,
        // so the case opens at the first click.
        string output = GameRun.Run("wait 1; click Canvas/FreeCase; wait 9; show OverlayCanvas/PrizePanel/EndPanel; click OverlayCanvas/PrizePanel/EndPanel; click Canvas/FreeCase; wait 1; show Canvas/FreeCase; prefs",
            GameRun.Prefs("\"LAST_FREE_CASE_TIME\": \"" + long.MinValue + "\""));
        // The prize is random, so the amount is read from the printed message and then looked up
        // in the saved coins. The trailing comma stops 30 from matching 300.
        string coins = Regex.Match(output, "You got (\\d+) coins").Groups[1].Value;
        Assert.Contains("\"PlayerCoins\": " + coins + ",", output);
        // The second click comes right after the timer restarts, so it must not open the case
        // again: only one open is logged.
        Assert.Equal(1, Count(output, "OpenCage / Time"));
        Assert.Matches("Timer \"14:\\d\\d\"", output);
    }

    [Fact]
    public void RewardedVideoShareAndLeaderboards()
    {
        // The rewarded video pays 50 coins and removes its own button. Share and Rank only log
        // their platform calls.
        string output = GameRun.Run("wait 1; click Canvas/Reward; click Canvas/ShareApp; click Canvas/Rank; show Canvas; prefs");
        Assert.Contains("\"PlayerCoins\": 50", output);
        Assert.DoesNotContain("Reward [button]", output);
        Assert.Contains("EzShareNative: share text", output);
        Assert.Contains("Social: leaderboard UI", output);
    }

    [Fact]
    public void RatingCountsOnlyWhenThePlayerStaysAway()
    {
        // The first pause is resumed at once, which counts as an unfinished rating and shows a
        // toast. The second pause lasts six seconds, which counts as success and saves the package
        // key as 1.
        string output = GameRun.Online("wait 1; click Canvas/Rate; pause; resume; wait 0.1; show Canvas; click Canvas/Rate; pause; wait 6; resume; prefs");
        Assert.Contains("OpenURL http://share.game.example/rate", output);
        Assert.Matches("Toast\\(Clone\\) \\[alpha 0.\\d\\d\\]\n    Text \"Rating not finished\"", output);
        Assert.Contains("Rate / Succeeded", output);
        Assert.Contains("\"com.example.snake\": 1", output);
    }

    [Fact]
    public void ActivityPiecesAreClaimedAndExchangedForTheSkin()
    {
        // The server is seeded with ten santa pieces for the host's device id. Claiming them and
        // then exchanging leaves the skin owned and worn with zero pieces left.
        string output = GameRun.Online("wait 1; show Canvas/Activity; click Canvas/Activity/Message; show Canvas/ActivityPiecePanel; click Canvas/ActivityPiecePanel/Get; "
            + "click Canvas/Activity; click Canvas/ActivityPanel/Title/Text2; show Canvas/ActivityPanel/Title; click Canvas/ActivityPanel/Exchange; "
            + "click Canvas/SkinExchangePanel/Skins/PieceExchangeItem(Clone); prefs", s => s.AddPiece("device-0001", "santa", 10));
        Assert.Contains("Text1 \"Christmas event: beat the boss for puzzle pieces!\"", output);
        Assert.Contains("VirusesPieceItem(Clone) [sprite santa_puzzle]\n      Number \"x10\"", output);
        Assert.Contains("Title [sprite tab1]", output);
        Assert.Contains("\"santa\": 1", output);
        Assert.Contains("\"santa_piece\": 0", output);
        Assert.Contains("\"PlayerSkin\": \"santa\"", output);
    }

    [Fact]
    public void ActivityRankListAndEndReward()
    {
        // Both Online runs share one prefs file, so the second launch keeps the player state of
        // the first. Each run starts a new server, so the length is sent again.
        string prefs = GameRun.NewPrefs();
        string rank = GameRun.Online("wait 1; click Canvas/Activity; click Canvas/ActivityPanel/Rank; wait 1; show Canvas/ActivityRankPanel", s =>
        {
            GameRun.Send(s, "http://snake.game.example/v1/christmas/send", "id=other&length=300&nick=Ann");
            GameRun.Send(s, "http://snake.game.example/v1/christmas/send", "id=device-0001&length=100&nick=Me");
        }, prefs);
        // Ann's 300 beats this device's 100, so Ann is ranked 1 and the Self row shows rank 2.
        Assert.Contains("Rank \"1\"\n        Name \"Ann\"\n        Length \"300\"", rank);
        Assert.Contains("Self\n      Rank \"2\"", rank);
        string reward = GameRun.Online("wait 1; click Canvas/ActivityRewardPanel/Get; show Canvas/ActivityRewardPanel; click Canvas/ActivityRewardPanel/Result/OK; show Canvas; prefs", s =>
        {
            GameRun.Send(s, "http://snake.game.example/v1/christmas/send", "id=device-0001&length=100&nick=Me");
            // Ending the activity on the server makes the end reward panel appear at start. After
            // the reward is paid and OK is clicked, no Activity node is left on the Home canvas.
            s.ActivityEnded = true;
        }, prefs);
        Assert.Contains("Coin \"1000\"", reward);
        Assert.Contains("Reward \"x 1000\"", reward);
        Assert.Contains("\"PlayerCoins\": 1000", reward);
        Assert.DoesNotContain("Activity", GameRun.Shows(reward)[1]);
    }

    [Fact]
    public void ActivityOfflineShowsErrorsAndTooFewPieces()
    {
        // Run with no server, so both the rank list and the piece count fail. The rank panel shows
        // a network error, and the exchange finds too few pieces, so the skin is never saved.
        string output = GameRun.Run("wait 1; click Canvas/Activity; click Canvas/ActivityPanel/Rank; show Canvas/ActivityRankPanel; "
            + "click Canvas/ActivityPanel/Exchange; click Canvas/SkinExchangePanel/Skins/PieceExchangeItem(Clone); show Canvas; prefs");
        Assert.Contains("Error \"Network error\"", output);
        Assert.Contains("NotEnoughPiece", output);
        Assert.DoesNotContain("\"santa\"", output);
    }

    [Fact]
    public void ExchangeCodePaysCoins()
    {
        // COINS500 is one of the codes the server loads from codes.txt.
        string output = GameRun.Online("wait 1; click Canvas/RightPanel/Exchange; type Canvas/ExchangePanel/InnerPanel/InputField COINS500; "
            + "click Canvas/ExchangePanel/InnerPanel/Button; show Canvas/ExchangePanel/EndPanel; prefs");
        Assert.Contains("Desc \"You got 500 coins\"", output);
        Assert.Contains("\"PlayerCoins\": 500", output);
    }

    [Fact]
    public void ExchangeCodeEmptyWrongPastedAndSkin()
    {
        const string panel = "Canvas/ExchangePanel/InnerPanel/";
        // An empty field is rejected locally. Only WRONG and SKINGIFT reach the server, so
        // "recode/check" shows up exactly twice. WRONG brings the toast, and SKINGIFT grants the
        // king skin.
        string output = GameRun.Online("wait 1; click Canvas/RightPanel/Exchange; click " + panel + "Button; type " + panel + "InputField WRONG; click " + panel + "Button; "
            + "wait 0.1; show Canvas/Toast; type " + panel + "InputField SKINGIFT; click " + panel + "Button; prefs");
        Assert.Equal(2, Count(output, "recode/check"));
        Assert.Contains("Text \"Invalid code\"", output);
        Assert.Contains("\"king\": 1", output);
        // On iPhone the right panel has no Exchange button.
        Assert.DoesNotContain("RightPanel\n    Exchange", GameRun.Online("wait 1; show Canvas", null, null, "--platform IPhonePlayer"));
    }

    [Fact]
    public void PromoOnComingHomeAndItsRewardOnResume()
    {
        // Before the host starts, the server is told the promoted game was completed for this
        // device. Opening the promo and then pausing and resuming claims that reward.
        string output = GameRun.Online("wait 1; click Canvas/Shop; wait 1; click Canvas/Home; wait 1; show Canvas/PromoPanel; click Canvas/PromoPanel/Image; pause; resume",
            s => GameRun.Send(s, "http://share.game.example/excitation?uid=device-0001&package=com.example.tower&type=setComplete", ""));
        Assert.Contains("Image [button] [sprite http://share.game.example/images/promo-tower.png]", output);
        Assert.Contains("OpenURL http://share.game.example/promo/tower", output);
        Assert.Contains("PromoReward / com.example.tower / Succeeded", output);
    }

    [Fact]
    public void ForcedUpgradeQuitsOnLater()
    {
        // A forced upgrade from the server Config makes Later quit the app. The bare `show` at the
        // end therefore never runs, and "> show\n" never appears.
        string output = GameRun.Online("wait 1; click Canvas/UpgradePanel/InnerPanel/Upgrade; show Canvas/UpgradePanel; click Canvas/UpgradePanel/InnerPanel/Later; show", s =>
        {
            s.Config["upgradeUrl"] = "http://share.game.example/upgrade";
            s.Config["upgradeForce"] = true;
        });
        Assert.Contains("OpenURL http://share.game.example/upgrade", output);
        Assert.Contains("UpgradePanel\n  InnerPanel\n    Title \"New version\"", output);
        Assert.Contains("Application.Quit", output);
        Assert.DoesNotContain("> show\n", output);
    }

    [Fact]
    public void SixPressesUnlockSurvivalAndPlayStartsTheMatch()
    {
        string prefs = GameRun.NewPrefs();
        // Five presses on NMPlayer still leave the scene as Home; the sixth loads NMGame.
        string hidden = GameRun.Run("wait 1; click Canvas/NMPlayer; click Canvas/NMPlayer; click Canvas/NMPlayer; click Canvas/NMPlayer; click Canvas/NMPlayer; wait 1; show GameManager; click Canvas/NMPlayer; wait 1; show GameManager", prefs);
        Assert.Contains(Home, hidden);
        Assert.Contains("scene NMGame", hidden);
        // Same prefs as above: survival stays unlocked, so one press now loads NMGame.
        Assert.Contains("scene NMGame", GameRun.Run("wait 1; click Canvas/NMPlayer; wait 1; show GameManager", prefs));
        // Calls LoadTargetScene, goes Shop and back to Home, then presses Play. The GameManager
        // dump must then show the classic Game scene.
        Assert.Contains("scene Game", GameRun.Run("wait 1; call GameManager GameManager.LoadTargetScene; click Canvas/Shop; wait 1; click Canvas/Home; wait 1; click Canvas/Play; wait 1; show GameManager"));
    }

    [Fact]
    public void ToastsFadeCoinCounterCountsUpAndLoadingTimesOut()
    {
        // Toast, coin counter and loading panel are each checked at two moments. The toast is at
        // alpha 0.25 after 0.5 s and gone by 2.5 s. The 50 reward coins are part way up after 0.1
        // s and at 50 after 3 s. A 2 s loading panel is present at 1 s and gone at 2.5 s.
        string output = GameRun.Run("wait 1; call GameManager GameManager.ShowToast Hello; wait 0.5; show Canvas; wait 2; show Canvas; click Canvas/Reward; wait 0.1; show Canvas/Coins; wait 3; show Canvas/Coins; "
            + "call Canvas LoadingPanel.StartLoading 2; wait 1; show Canvas; wait 1.5; show Canvas");
        string[] shows = GameRun.Shows(output);
        Assert.Contains("Toast(Clone) [alpha 0.25]\n    Text \"Hello\"", shows[0]);
        Assert.DoesNotContain("Toast", shows[1]);
        Assert.Matches("Coins \"([1-9]|[1-4]\\d)\"", shows[2]);
        Assert.Contains("Coins \"50\"", shows[3]);
        Assert.Contains("LoadingPanel", shows[4]);
        Assert.DoesNotContain("LoadingPanel", shows[5]);
    }

    [Fact]
    public void CopiedShareLinkPastesIntoTheCodeField()
    {
        // Clicking the share URL copies it. Two Escapes go back to Home, and Paste in the exchange
        // panel fills the field with the copied link.
        string output = GameRun.Online("wait 1; click Canvas/Shop; wait 1; click Canvas/CoinScroll/Viewport/Content/CoinShare; click Canvas/ShareVirusPanel/InnerPanel/URL; key Escape; key Escape; wait 1; "
            + "click Canvas/RightPanel/Exchange; click Canvas/ExchangePanel/InnerPanel/InputField/Paste; show Canvas/ExchangePanel/InnerPanel/InputField");
        Assert.Contains("InputField [input \"http://share.game.example/share/virus?id=device-0001&package=com.example.snake\"]", output);
    }

    [Fact]
    public void GameManagerCallsAndTheButtonsWiredToThem()
    {
        // OnRewardedFromTaoLu 30 and GainCoins 10 add up to the 40 saved coins. CanExchange prints
        // its result on the line after the call. The three share buttons log share texts built
        // from the device id.
        string output = GameRun.Online("wait 1; call GameManager GameManager.OnRewardedFromTaoLu 30; call GameManager GameManager.GotoPromoReward 0; call GameManager GameManager.CanExchange; "
            + "call GameManager GameManager.GainCoins 10; call GameManager GameManager.ReportScore 12; "
            + "call GameManager GameManager.OpenShareReward; click Canvas/ShareRewardPanel/InnerPanel/Share; "
            + "click Canvas/Activity; click Canvas/ActivityPanel/Exchange; click Canvas/SkinExchangePanel/Share; click Canvas/ShareVirusPiecePanel/InnerPanel/Share; prefs");
        Assert.Contains("GameManager.CanExchange\nFalse\n", output);
        Assert.Contains("Social: report 12", output);
        Assert.Contains("\"PlayerCoins\": 40", output);
        Assert.Contains("OpenURL http://share.game.example/promo/tower", output);
        Assert.Contains("share text \"Play Snake with me! \" http://share.game.example/share/reward?id=device-0001", output);
        Assert.Contains("http://share.game.example/snake_christmas/games?id=device-0001", output);
    }
}
