/*
 * Checks behaviour across the whole game: level-ups and their notice, the short-lived
 * notification, the reward ad, in-app purchases through UnityPurchasing, pause and resume, a
 * sign-in on another device, logging out and losing the connection. Values are changed on the
 * server through game.Player, and the client is polled with Until or UntilShown.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class SystemTests
{
    [Fact]
    public void EnoughExpLevelsUpWithItsNoticeAndTheFinalLevelSaysSo()
    {
        using var game = new Game();
        game.SignIn("alice");
        // At 1000 EXP per level, 1500 EXP at level 0 gives level 1 with 1500 - 1000 = 500 left.
        game.Player("alice").EXP = 1500;
        game.UntilShown("UpLevelNotice(Clone)/Text: Up Level");
        Assert.Equal(1, game.Player("alice").Lvl);
        Assert.Equal(500, game.Player("alice").EXP);
        game.UntilShown("Interface/Name: alice[1]");
        // While the level notice shows, the music plays at 0.25. Once the notice is gone, about
        // 8.6 seconds later, it is back at 0.4.
        Assert.Equal(0.25f, game.Find<GameController>().BackGroundMusic.volume);
        game.Wait(8.6f);
        Assert.DoesNotContain("UpLevelNotice", game.Screen);
        Assert.Equal(0.4f, game.Find<GameController>().BackGroundMusic.volume);

        // At level 255, extra EXP brings the final-level message and the level stays at 255.
        game.Player("alice").Lvl = 255;
        game.Player("alice").EXP = 300000;
        game.UntilShown("UpLevelNotice(Clone)/Text: Congratulations you are in the final level");
        Assert.Equal(255, game.Player("alice").Lvl);
    }

    [Fact]
    public void ANoticeShowsItsMessageAndGoes()
    {
        using var game = new Game();
        game.Tap("Launcher.Login");
        game.UntilShown("Notification(Clone)/Text: Please fill out the fields");
        // The notice is gone 1.6 seconds after it appears.
        game.Wait(1.6f);
        Assert.DoesNotContain("Notification", game.Screen);
    }

    [Fact]
    public void TheRewardAdAddsTheServersReward()
    {
        using var game = new Game();
        game.SignIn("alice");
        game.Tap("OutGame.ShowRewardAd");
        // Alice starts with 100 Crystal, so the ad adds exactly GameServer.AdReward to that.
        game.Until(() => game.Player("alice").Crystal == 100 + GameServer.AdReward, 3, "the reward");
        game.UntilShown("Interface/Crystal: " + (100 + GameServer.AdReward));
    }

    [Fact]
    public void TheCoinStoreIsDeclinedUnlessATestMarksThePurchasePaid()
    {
        using var game = new Game();
        game.SignIn("alice");
        game.Tap("OutGame.COINSSTORE");
        Assert.Contains("Coins Store/Gold/gold10000: ", game.Screen);
        // The Crystal tab replaces the gold list with the crystal packs.
        game.Tap("Purchaser.Crystal");
        Assert.Contains("Coins Store/Crystal/crystal10000", game.Screen);
        Assert.DoesNotContain("Coins Store/Gold/", game.Screen);
        game.Tap("Purchaser.Gold");
        // Without MarkPaid the purchase is declined and Gold stays at 1000.
        game.Tap("Purchaser.Buy_gold10000");
        game.Wait(1);
        Assert.Equal(1000, game.Player("alice").Gold);

        // MarkPaid lets one purchase through: 1000 + 10000 gives 11000 and ChargeCount 1. The next
        // buy adds nothing.
        UnityPurchasing.MarkPaid("gold10000");
        game.Tap("Purchaser.Buy_gold10000");
        game.Until(() => game.Player("alice").Gold == 11000, 3, "the coins");
        Assert.Equal(1, game.Player("alice").ChargeCount);
        game.Tap("Purchaser.Buy_gold10000");
        game.Wait(1);
        Assert.Equal(11000, game.Player("alice").Gold);
    }

    [Fact]
    public void PauseGoesOfflineAndLeavesTheWaitingMatch()
    {
        using var game = new Game();
        game.SignIn("alice");
        var startID = game.Find<PlayerData>().StartID;
        // The server state is "Online " plus the client's StartID. Pausing sets "Offline" and
        // clears SID, and resuming restores the same StartID, so no other-device alert appears.
        Assert.Equal("Online " + startID, game.Player("alice").State);
        game.Tap("PlayButton.ButtonVoid");
        game.UntilShown("Wait/PlayersCount: 1/20");
        game.Tap("pause");
        game.Until(() => game.Player("alice").State == "Offline" && game.Player("alice").SID == "null", 3, "offline");
        game.Tap("resume");
        game.Until(() => game.Player("alice").State == "Online " + startID, 3, "online");
        game.Wait(2);
        Assert.DoesNotContain("AlertOtherLoggedScreen", game.Screen);
    }

    [Fact]
    public void SigningInElsewhereStopsTime()
    {
        using var game = new Game();
        game.SignIn("alice");
        // An online state with an ID other than alice's StartID is treated as another device,
        // which brings up the alert and sets Time.timeScale to 0.
        game.Post("OutGame/LoginSystem/Player/State.php", "Name", "alice", "State", "Online elsewhere");
        game.UntilShown("AlertOtherLoggedScreen/Text: Your account was signed in on another device");
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void LogOutClearsThePrefsAndAsksAgain()
    {
        using var game = new Game();
        game.SignIn("alice");
        game.Tap("OutGame.SETTINGS");
        game.Tap("GameSettings.LogOut");
        game.UntilShown("Launcher(Clone)/Title: Sign in");
        // Logging out blanks the saved name, so the next start asks for sign-in again.
        Assert.Equal("", PlayerPrefs.GetString("Name"));
        game.Wait(2);
        Assert.DoesNotContain("Interface", game.Screen);
    }

    [Fact]
    public void NoConnectionShowsTheCheckInternetScreen()
    {
        using var game = new Game();
        // Setting NotReachable shows the check screen, and restoring the connection hides it
        // within 0.1 seconds.
        Application.internetReachability = NetworkReachability.NotReachable;
        game.UntilShown("CheckInternetScreen/Text");
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        game.Wait(0.1f);
        Assert.DoesNotContain("CheckInternetScreen", game.Screen);
    }
}
