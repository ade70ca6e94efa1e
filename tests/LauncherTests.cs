/*
 * Drives the launcher through the Game helper: a sign-in that reaches the lobby and holds through
 * a scene reload, a dropped state request that has to be sent again, and the notices for an empty
 * field or a wrong password. Each test makes its own Game in a using block, so it is disposed when
 * the test ends.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LauncherTests
{
    [Fact]
    public void SignInShowsTheLobbyAndASceneReloadSignsInAgain()
    {
        using var game = new Game();
        game.SignIn("alice");
        Assert.Contains("Interface/Name: alice[0]", game.Screen);
        Assert.Contains("Interface/Gold: 1000", game.Screen);
        Assert.Contains("Interface/Avatar: Characters/GokuBlackRose/GokuBlackRose", game.Screen);

        // Reloading "Main" shows that the name saved in PlayerPrefs is enough to reach the lobby
        // again, with no taps on the launcher.
        SceneManager.LoadScene("Main");
        game.UntilShown("Interface/Name: alice[0]");
        Assert.Equal("alice", PlayerPrefs.GetString("Name"));
    }

    [Fact]
    public void ALostStateRequestIsSentAgainASecondLater()
    {
        using var game = new Game();
        bool lost = true;
        var posts = game.Fail("OutGame/LoginSystem/Player/State.php", () => lost);
        game.Tap("Launcher.Name alice");
        game.Tap("Launcher.Password pw");
        game.Tap("Launcher.Login");
        game.Wait(3);
        // Requests fail for three seconds and are retried about once a second, so about three
        // posts are expected. The range of 2 to 4 allows for timing at either end.
        Assert.InRange(posts(), 2, 4);
        lost = false;
        game.UntilShown("Interface/Name: alice[0]");
    }

    [Fact]
    public void AnEmptyFieldOrAWrongPasswordGivesANotice()
    {
        using var game = new Game();
        game.Post("OutGame/LoginSystem/Login.php", "Name", "alice", "Password", "right");
        game.Tap("Launcher.Name alice");
        game.Tap("Launcher.Login");
        game.UntilShown("Notification(Clone)/Text: Please fill out the fields");

        game.Tap("Launcher.Password wrong");
        game.Tap("Launcher.Login");
        game.UntilShown("Notification(Clone)/Text: Wrong password");
        // The two-second wait shows that a failed login leaves the launcher in place and never
        // opens the lobby.
        game.Wait(2);
        Assert.Contains("Launcher(Clone)", game.Screen);
        Assert.DoesNotContain("Interface", game.Screen);
    }
}
