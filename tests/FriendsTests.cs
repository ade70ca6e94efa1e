using Xunit;

public class FriendsTests
{
    [Fact]
    public void AnAcceptedRequestMakesFriendsWhoseInfoOpens()
    {
        using var game = new Game();
        game.Post("OutGame/LoginSystem/Login.php", "Name", "bob", "Password", "pw");
        game.SignIn("alice");
        game.Tap("OutGame.FRIENDS");
        game.Tap("Friends.AddFriendName bob");
        game.Tap("Friends.ADDFRIEND");
        game.UntilShown("Notification(Clone)/Text: Friend request sent");
        var request = game.Post("OutGame/Friends/Requests.php", "Name", "bob");
        Assert.Equal("data is : aid:" + game.Server.FriendRequests[0].aid + ",Inviter:alice,", request);
        game.Post("OutGame/Friends/Replay.php", "Replay", "Accept", "RequestID", game.Server.FriendRequests[0].aid, "PlayerID", game.Player("bob").ID);
        game.UntilShown("Friend(Clone)/Name: bob");
        Assert.Contains("Friend(Clone)/State: null", game.Screen);

        game.Tap("FriendInfo.GetPlayerInfo");
        game.UntilShown("PlayerInfoUI/Name: bob[0]");
        Assert.Contains("PlayerInfoUI/null/Label", game.Screen);
        Assert.Contains("PlayerInfoUI/AddFriend/Label", game.Screen);
        Assert.Contains("PlayerInfoUI/InviteParty/Label", game.Screen);
        Assert.DoesNotContain("PlayerInfoUI/LevelFrame", game.Screen);
        game.Tap("PlayerInfo.Add_Friend");
        game.UntilShown("Notification(Clone)/Text: Already friends");
    }

    [Fact]
    public void ARequestToThePlayerShowsItsNoticeToAcceptOrCancel()
    {
        using var game = new Game();
        game.Post("OutGame/LoginSystem/Login.php", "Name", "bob", "Password", "pw");
        game.Post("OutGame/LoginSystem/Login.php", "Name", "carol", "Password", "pw");
        game.SignIn("alice");
        game.Post("OutGame/Friends/Add.php", "Inviter", "bob", "Invited", "alice");
        game.UntilShown("FriendRequest(Clone)/Text: bob sent you a friend request");
        game.Tap("FriendRequestInfo.Accept");
        game.UntilShown("Notification(Clone)/Text: Friend added");
        // Accepting from the notice stores exactly one friendship.
        Assert.Single(game.Server.Friends);

        game.Post("OutGame/Friends/Add.php", "Inviter", "carol", "Invited", "alice");
        game.UntilShown("FriendRequest(Clone)/Text: carol sent you a friend request");
        game.Tap("FriendRequestInfo.Cancel");
        game.UntilShown("Notification(Clone)/Text: Invitation canceled");
        // Cancelling carol's request adds no friend, and both requests, the accepted one and the
        // cancelled one, are gone.
        Assert.Single(game.Server.Friends);
        Assert.Empty(game.Server.FriendRequests);

        game.Tap("OutGame.FRIENDS");
        game.Tap("Friends.AddFriendName nobody");
        game.Tap("Friends.ADDFRIEND");
        game.UntilShown("Notification(Clone)/Text: Player Not Exists");
    }
}
