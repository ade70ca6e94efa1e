/*
 * Covers parties as alice in the lobby, while the other accounts act through direct posts to the
 * server: creating a party, inviting, joining, kicking, handing over leadership, leaving,
 * receiving invites, a full party and the play button. Lobby registers each extra name with the
 * password "pw" and signs alice in, and the caller disposes the Game it returns. Members show as
 * "PartyPrefabe(Clone)" rows named "name[State]", and party fields read "null" when empty.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PartyTests
{
    static Game Lobby(params string[] others)
    {
        var game = new Game();
        foreach (var name in others) game.Post("OutGame/LoginSystem/Login.php", "Name", name, "Password", "pw");
        game.SignIn("alice");
        return game;
    }

    [Fact]
    public void TheLeaderInvitesSeesMembersAndKicksOrHandsOver()
    {
        using var game = Lobby("bob", "carol", "dave");
        game.Tap("PlayerInfo.TargetName bob");
        game.Tap("PlayerInfo.Set");
        game.UntilShown("PlayerInfoUI/Name: bob[0]");
        // Inviting before a party exists is refused with a notice.
        game.Tap("PlayerInfo.Invite_Party");
        game.UntilShown("Notification(Clone)/Text: Please create a party first");

        game.Tap("Party.CREATE");
        game.UntilShown("Notification(Clone)/Text: party created");
        game.UntilShown("Interface/LeaveParty/Label");
        game.UntilShown("Interface/Mode: Party");
        game.Tap("PlayerInfo.Invite_Party");
        game.UntilShown("Notification(Clone)/Text: Player successfully invited");
        // Bob's request list names alice as the inviter. Accepting posts Replay with the aid of
        // the first stored invite and with alice's party ID.
        Assert.Contains("Inviter:alice,", game.Post("OutGame/Party/Requests.php", "Name", "bob"));
        game.Post("OutGame/Party/Replay.php", "Replay", "Accept", "RequestID", game.Server.PartyInvites[0].aid, "PartyID", game.Player("alice").Party, "PlayerID", game.Player("bob").ID);
        game.UntilShown("PartyPrefabe(Clone)/Name: bob[Waiting]");
        // As leader, alice sees Kick and SetLeader on bob's row, and bob's model, the default
        // GokuBlackRose, appears in slot p1P.
        Assert.Contains("PartyPrefabe(Clone)/Kick/Label", game.Screen);
        Assert.Contains("PartyPrefabe(Clone)/SetLeader/Label", game.Screen);
        Assert.Equal("GokuBlackRose(Clone)", game.Find<OutGame>().p1P.GetComponentsInChildren<RotateCharacter>()[0].name);
        game.Post("OutGame/Party/ChangeState.php", "ID", game.Player("alice").Party, "PlayerID", game.Player("bob").ID, "State", "Ready");
        game.UntilShown("PartyPrefabe(Clone)/Name: bob[Ready]");
        game.Tap("PartyInfo.GetPlayerInfo");
        game.UntilShown("PlayerInfoUI/Name: bob[0]");

        Assert.Equal("Joined", game.Join("carol"));
        Assert.Equal("Joined", game.Join("dave"));
        game.UntilShown("Name: carol[Waiting]");
        game.UntilShown("Name: dave[Waiting]");
        // Kick acts on bob's row. Bob's Party field returns to "null" and a notice names him as
        // out of the party.
        game.Tap("PartyInfo.Kick");
        game.UntilShown("Notification(Clone)/Text: The player was kicked");
        game.UntilShown("Notification(Clone)/Text: bob Out of party", 5);
        Assert.Equal("null", game.Player("bob").Party);

        // After handing over leadership, alice loses the Kick buttons and the NextPlace buttons,
        // and exactly one leader icon remains.
        game.Tap("PartyInfo.SetLeader");
        game.UntilShown("Notification(Clone)/Text: The leader was changed");
        game.Until(() => !game.Screen.Contains("NextPlace"), 5, "the place buttons to go");
        Assert.DoesNotContain("PartyPrefabe(Clone)/Kick/Label", game.Screen);
        Assert.Single(game.Screen.Split('\n'), line => line.Contains("PartyPrefabe(Clone)/LeaderIcon"));
        // A leader change from carol to dave made on the server still leaves a single leader icon
        // after three seconds.
        game.Post("OutGame/Party/SetLeader.php", "ID", game.Player("alice").Party, "PlayerID", game.Player("dave").ID, "MyID", game.Player("carol").ID);
        game.Wait(3);
        Assert.Single(game.Screen.Split('\n'), line => line.Contains("PartyPrefabe(Clone)/LeaderIcon"));
        // As a plain member, alice's play button reads Ready. Tapping it sets her member state on
        // the server to "Ready", and the button then reads Cancel.
        game.UntilShown("Interface/PlayButton: OutGame/UI/PlayButton/ReadyUS");
        game.Wait(2);
        game.Tap("PlayButton.ButtonVoid");
        game.UntilShown("Interface/PlayButton: OutGame/UI/PlayButton/CancelUS");
        Assert.Equal("Ready", game.Server.Parties[0].Members.First(m => m.PlayerID == game.Player("alice").ID).State);

        game.Tap("Party.OUT");
        game.UntilShown("Notification(Clone)/Text: out from party");
        game.UntilShown("Interface/CreateParty/Label");
        // Leaving resets Party to "null" and brings back the CreateParty button.
        Assert.Equal("null", game.Player("alice").Party);
    }

    [Fact]
    public void AMemberWhoLeavesBeforeTheirDataComesIsTakenAway()
    {
        using var game = Lobby("bob");
        game.Tap("Party.CREATE");
        game.UntilShown("Interface/LeaveParty/Label");
        // Failing PlayerData.php stops bob's data from arriving, but his row still appears.
        game.Fail("Sys/PlayerData.php", () => true);
        Assert.Equal("Joined", game.Join("bob"));
        game.Until(() => game.Find<PartyInfo>() != null, 5, "bob's place");
        // Bob leaves through Out.php for party "1", the ID the test expects alice's new party to
        // have. His row must then disappear.
        game.Post("OutGame/Party/Out.php", "ID", "1", "PlayerID", game.Player("bob").ID, "NextLeader", "null");
        game.Until(() => game.Find<PartyInfo>() == null, 5, "bob's place to go");
    }

    [Fact]
    public void AnInviteToThePlayerIsAcceptedCanceledOrRunsOut()
    {
        using var game = Lobby("bob");
        // Bob creates party 77 directly on the server and invites alice, so she receives the
        // invite in the lobby.
        game.Post("OutGame/Party/Create.php", "ID", "77", "PlayerID", game.Player("bob").ID, "Place", "Woods");
        game.Post("OutGame/Party/Invite.php", "PartyID", "77", "Inviter", "bob", "Invited", "alice");
        game.UntilShown("PartyInvite(Clone)/Text: bob sent you a party invite");
        game.Tap("PartyInviteInfo.Cancel");
        game.UntilShown("Notification(Clone)/Text: Invitation canceled");
        Assert.Equal("null", game.Player("alice").Party);

        game.Post("OutGame/Party/Invite.php", "PartyID", "77", "Inviter", "bob", "Invited", "alice");
        // The invite timer starts at 59. After 59 seconds the server's invite list empties and the
        // client shows the cancel notice.
        game.UntilShown("PartyInvite(Clone)/Timer: 59");
        game.Wait(59);
        game.Until(() => game.Server.PartyInvites.Count == 0, 3, "the invite to run out");
        game.UntilShown("Notification(Clone)/Text: Invitation canceled");

        game.Post("OutGame/Party/Invite.php", "PartyID", "77", "Inviter", "bob", "Invited", "alice");
        game.UntilShown("PartyInvite(Clone)/Text: bob sent you a party invite");
        game.Tap("PartyInviteInfo.Accept");
        game.UntilShown("Notification(Clone)/Text: Joined");
        game.UntilShown("PartyPrefabe(Clone)/Name: bob[Waiting]");
        // Accepting makes alice a member with bob as leader, so the leader icon shows and her
        // place buttons go away.
        Assert.Contains("PartyPrefabe(Clone)/LeaderIcon", game.Screen);
        game.Until(() => !game.Screen.Contains("NextPlace"), 5, "the place buttons to go");
        // A place change by the leader reaches alice's GameController.Place.
        game.Post("OutGame/Party/ChangePlace.php", "ID", "77", "Place", "Desert");
        game.Until(() => game.Find<GameController>().Place == "Desert", 5, "the leader's place");
    }

    [Fact]
    public void AFullPartyRefusesAndAnUnreadyPartyCannotPlay()
    {
        using var game = Lobby("bob", "carol", "dave", "erin", "frank");
        game.Tap("Party.CREATE");
        game.UntilShown("Interface/LeaveParty/Label");
        // Alice plus four joined members fill the party, so the invite to frank is refused with
        // "Party Full".
        foreach (var name in new[] { "bob", "carol", "dave", "erin" }) Assert.Equal("Joined", game.Join(name));
        game.Tap("PartyInvite.PlayerName frank");
        game.Tap("PartyInvite.To_WWW");
        game.UntilShown("Notification(Clone)/Text: Party Full");

        game.Wait(2);
        // The joined members are still Waiting, so play is refused and alice gets no session (SID
        // stays "null").
        game.Tap("PlayButton.ButtonVoid");
        game.UntilShown("Notification(Clone)/Text: The party is not ready");
        Assert.Equal("null", game.Player("alice").SID);
    }

    [Fact]
    public void PlaceSwitchStaysOnItsOnlyPlace()
    {
        using var game = Lobby();
        // Only Woods is offered, so Next followed by Back leaves the place unchanged.
        game.Tap("PlaceSwitch.Next");
        game.Tap("PlaceSwitch.Back");
        Assert.Equal("Woods", game.Find<GameController>().Place);
        Assert.Contains("Interface/Place: Woods", game.Screen);
    }
}
