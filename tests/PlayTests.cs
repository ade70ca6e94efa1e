/*
 * Checks solo matchmaking. Alice's play tap opens a waiting session at 1/20, and a second tap
 * cancels it and leaves no session. When bob joins the same place through SoloJoin, the session
 * turns Playing and both players share its SID.
 */
using Xunit;

public class PlayTests
{
    [Fact]
    public void TwoWaitingPlayersStartTheMatchAndAJoinCanBeCanceled()
    {
        using var game = new Game();
        game.Post("OutGame/LoginSystem/Login.php", "Name", "bob", "Password", "pw");
        game.SignIn("alice");
        game.Tap("PlayButton.ButtonVoid");
        game.UntilShown("Wait/PlayersCount: 1/20");
        game.UntilShown("Interface/PlayButton: OutGame/UI/PlayButton/CancelUS");
        game.Wait(2);
        game.Tap("PlayButton.ButtonVoid");
        game.Until(() => !game.Screen.Contains("Wait/PlayersCount"), 3, "the wait to end");
        Assert.Equal("null", game.Player("alice").SID);
        Assert.Empty(game.Server.Sessions);

        game.Wait(2);
        game.Tap("PlayButton.ButtonVoid");
        game.UntilShown("Wait/PlayersCount: 1/20");
        // Bob sends his own random SID "s2", yet he ends up in alice's waiting session.
        game.Post("OutGame/Play/SoloJoin.php", "ID", game.Player("bob").ID, "RandomSID", "s2", "Place", "Woods");
        game.UntilShown("InGame(Clone)/Name: alice");
        Assert.Equal("Playing", game.Server.Sessions[0].State);
        Assert.Equal(game.Player("alice").SID, game.Player("bob").SID);
    }
}
