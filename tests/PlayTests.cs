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
        game.Post("OutGame/Play/SoloJoin.php", "ID", game.Player("bob").ID, "RandomSID", "s2", "Place", "Woods");
        game.UntilShown("InGame(Clone)/Name: alice");
        Assert.Equal("Playing", game.Server.Sessions[0].State);
        Assert.Equal(game.Player("alice").SID, game.Player("bob").SID);
    }

    [Fact]
    public void AReadyPartyJoinsTogether()
    {
        using var game = new Game();
        game.Post("OutGame/LoginSystem/Login.php", "Name", "bob", "Password", "pw");
        game.SignIn("alice");
        game.Tap("Party.CREATE");
        game.UntilShown("Interface/LeaveParty/Label");
        var party = game.Player("alice").Party;
        game.Post("OutGame/Party/Invite.php", "PartyID", party, "Inviter", "alice", "Invited", "bob");
        game.Post("OutGame/Party/Replay.php", "Replay", "Accept", "RequestID", game.Server.PartyInvites[0].aid, "PartyID", party, "PlayerID", game.Player("bob").ID);
        game.Post("OutGame/Party/ChangeState.php", "ID", party, "PlayerID", game.Player("bob").ID, "State", "Ready");
        game.UntilShown("PartyPrefabe(Clone)/Name: bob[Ready]");
        game.Tap("PlayButton.ButtonVoid");
        game.UntilShown("InGame(Clone)/Name: alice");
        Assert.Equal(game.Player("alice").SID, game.Player("bob").SID);
    }
}
