// The Shop scene: skins, skills and coins, driven through the host as a player does.
public class ShopTests
{
    /// <summary>
    /// Every test starts with this prefix: one second for the start scene, a click on the Shop
    /// button, then one more second before the shop is used.
    /// </summary>
    const string Shop = "wait 1; click Canvas/Shop; wait 1; ";
    /// <summary>
    /// Orange is the first skin item of the Level0 tab and Puzzle the first of the Level3 tab;
    /// Level3 must be opened through its title before Puzzle can be clicked.
    /// </summary>
    const string Orange = "Canvas/Skins/Level0/Content/SkinItem(Clone)";
    const string Puzzle = "Canvas/Skins/Level3/Content/SkinItem(Clone)";
    /// <summary>
    /// Prefix of the coin pack buttons; tests append a pack name such as Coins500, CoinVideoAndroid
    /// or IosPanel/CoinRate.
    /// </summary>
    const string Coins = "Canvas/CoinScroll/Viewport/Content/";

    /// <summary>
    /// Builds prefs with a preset coin balance and the PlayerCoins_update flag; more is appended as
    /// is, so it must start with a comma and a space, as in the PlayerSkin entry of the second
    /// test.
    /// </summary>
    static string WithCoins(int coins, string more = "")
    {
        return GameRun.Prefs("\"PlayerCoins\": " + coins + ", \"PlayerCoins_update\": 1" + more);
    }

    [Fact]
    public void SkinsAreBoughtByLevelAndShowTheirSkills()
    {
        // With exactly 300 coins, buying Orange leaves 0 and both owns and equips it; the
        // description call on the Puzzle item then opens the skill description panel.
        string output = GameRun.Run(Shop + "show Canvas/Skins/Titles; click " + Orange + "; click Canvas/Skins/Titles/Level3; show Canvas/Skins; "
            + "call " + Puzzle + " SkinItem.OnDescDown; show Canvas/SkinSkillDesc(Clone); prefs", WithCoins(300));
        Assert.Contains("Level1 [button] [alpha 0.00]\n    Text \"Rare\"", output);
        // Shows(output)[1] is the Canvas/Skins dump taken after switching to Level3, so by then
        // the Level0 tab must no longer be listed.
        Assert.DoesNotContain("\n  Level0\n", GameRun.Shows(output)[1]);
        // Level3 items show a piece count, here 0 of 10, where other levels show a price.
        Assert.Contains("Piece\n          Text \"0/10\"", output);
        Assert.Contains("Text \"Speed up", output);
        Assert.Contains("\"orange\": 1", output);
        Assert.Contains("\"PlayerSkin\": \"orange\"", output);
        Assert.Contains("\"PlayerCoins\": 0", output);
    }

    [Fact]
    public void TooFewCoinsOrPiecesOpenTheirPanelsAndOwnedSkinsAreSelected()
    {
        // With 0 coins the cannon skill opens a panel that Escape closes, so the first dump has no
        // NotEnoughCoin; the Orange click opens it, and after its button the balance is 50, while
        // Puzzle without pieces opens NotEnoughPiece.
        string poor = GameRun.Run(Shop + "click Canvas/Skills/SkillCannon; key Escape; show Canvas; click " + Orange + "; click Canvas/NotEnoughCoin/InnerPanel/Button; "
            + "click Canvas/Skins/Titles/Level3; click " + Puzzle + "; show Canvas; prefs", WithCoins(0));
        string[] shows = GameRun.Shows(poor);
        Assert.Contains("scene Shop", shows[0]);
        Assert.DoesNotContain("NotEnoughCoin", shows[0]);
        Assert.Contains("NotEnoughPiece", shows[1]);
        Assert.Contains("\"PlayerCoins\": 50", poor);
        Assert.DoesNotContain("\"orange\"", poor);
        Assert.DoesNotContain("\"SkillCannon\"", poor);
        // 1510 coins minus the second Level1 item, tiger, leaves 10; picking the second Level0
        // item, drawn with the blue body, equips blue without changing that balance.
        string owner = GameRun.Run(Shop + "show Canvas/Skins/Level0; click Canvas/Skins/Titles/Level1; click Canvas/Skins/Level1/Content/SkinItem(Clone)#2; "
            + "click Canvas/Skins/Titles/Level0; click Canvas/Skins/Level0/Content/SkinItem(Clone)#2; prefs", WithCoins(1510, ", \"PlayerSkin\": \"green\""));
        Assert.Contains("SkinItem(Clone)#2 [button]\n      Skin\n        Body1 [sprite blue_body]", owner);
        Assert.Contains("\"tiger\": 1", owner);
        Assert.Contains("\"PlayerSkin\": \"blue\"", owner);
        Assert.Contains("\"PlayerCoins\": 10", owner);
    }

    [Fact]
    public void SkillsAreBoughtAndSelectedAndSkillTwoPurchaseIsDeclined()
    {
        // Starting at 5000 coins, Cannon and Rush together bring the balance down to 2000; Sneak
        // is sold as product skill2, which the host declines, so it stays a plain unselected
        // button.
        string output = GameRun.Run(Shop + "click Canvas/Skills/SkillCannon; show Canvas/Skills; click Canvas/Skills/SkillRush; click Canvas/Skills/SkillSneak; show Canvas/Skills; prefs", WithCoins(5000));
        string[] shows = GameRun.Shows(output);
        Assert.Contains("Name \"Cannon\"\n    Selected", shows[0]);
        Assert.Contains("Name \"Rush\"\n    Selected", shows[1]);
        Assert.Contains("Name \"Cannon\"\n    HasOwn", shows[1]);
        Assert.Contains("com.example.snake.skill2 declined", output);
        Assert.Contains("SkillSneak [button]\n", shows[1]);
        Assert.Contains("\"SkillCannon\": 1", output);
        Assert.Contains("\"PlayerCoins\": 2000", output);
    }

    [Fact]
    public void CoinPacksAreDeclinedVideoPaysAndEscapeGoesHome()
    {
        // No prefs are given; both Coins500 purchases are declined, so the Android video button
        // alone brings the balance to 50, and Escape then returns to the Home scene.
        string output = GameRun.Run(Shop + "click " + Coins + "Coins500; click " + Coins + "Coins500; click " + Coins + "CoinVideoAndroid; show Canvas/CoinScroll; key Escape; wait 1; show GameManager; prefs");
        Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(output, "coins500 declined").Count);
        Assert.Contains("Coins500 [button]\n", output);
        Assert.DoesNotContain("IosPanel", output);
        Assert.Contains("scene Home", output);
        Assert.Contains("\"PlayerCoins\": 50", output);
    }

    [Fact]
    public void IPhoneShopPaysRateAndShareVisitsOnce()
    {
        // Online runs the shop as an iPhone, with a handler that answers the share request with a
        // share URL; the rate click is followed by pause, 6 s and resume, and rate plus share
        // together end at 150 coins.
        string output = GameRun.Online(Shop + "show Canvas/CoinScroll; click " + Coins + "IosPanel/CoinRate; pause; wait 6; resume; click " + Coins + "CoinShare; show Canvas/ShareVirusPanel; click Canvas/Home; prefs",
            s => GameRun.Send(s, "http://share.game.example/share/virus?id=device-0001"), null, "--platform IPhonePlayer");
        Assert.Contains("IosPanel\n        CoinVideo [button]\n        CoinRate [button]", output);
        Assert.DoesNotContain("CoinVideoAndroid", output);
        Assert.Contains("URL [button]\n      Text \"http://share.game.example/share/virus?id=device-0001", output);
        Assert.Contains("\"PlayerCoins\": 150", output);
    }
}
