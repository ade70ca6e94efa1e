using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InGameTests
{
    /// <summary>alice (the host) and bob (whose posts the test makes) in a Playing session, bob near alice.</summary>
    static Game Match(string bobZ = "2.5", string bobCharacter = "GokuBlackRose", Action<Game> inLobby = null)
    {
        var game = new Game();
        game.Post("OutGame/LoginSystem/Login.php", "Name", "bob", "Password", "pw");
        game.Player("bob").PlayCharacter = bobCharacter;
        game.SignIn("alice");
        // Runs after alice is in the lobby and before bob joins a session, so a test can still
        // change the lobby or alice's character.
        inLobby?.Invoke(game);
        // The RandomSID "s1" must match the SID that BobSync posts.
        game.Post("OutGame/Play/SoloJoin.php", "ID", game.Player("bob").ID, "RandomSID", "s1", "Place", "Woods");
        // bob's row gets a position before alice plays; bobZ "2.5" is the default distance along
        // z.
        BobSync(game, "Idle", bobZ);
        game.Tap("PlayButton.ButtonVoid");
        game.UntilShown("InGame(Clone)/Name: alice");
        game.UntilShown("Players/bob/PlayerCanvas(Clone)/Name: bob");
        Assert.Contains("Players/alice/PlayerCanvas(Clone)/Name: alice", game.Screen);
        return game;
    }

    static void BobSync(Game game, string doing, string z)
    {
        // Every field is posted as a string: bob targets alice at (0, 0, z) with zero rotation.
        game.Post("InGame/Sync.php", "SID", "s1", "Name", "bob", "Doing", doing, "Target", "alice", "px", "0", "py", "0", "pz", z, "rx", "0", "ry", "0", "rz", "0");
    }

    [Fact]
    public void APlayerNearAnotherUsesSkillsUntilTheOtherDiesAndWins()
    {
        using var game = Match();
        // A device whose numbers have a decimal comma; the server's have a point.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        game.UntilShown("Target/Name: bob");
        // A parse that follows the current culture would read a point-decimal 946.3333 under de-DE
        // as 9463333, so this checks that the value is read with a point.
        Assert.Equal(946.3333f, game.Find<OtherPlayer>().DEF);
        // Rows[0] is bob's row, since he joined first; 3000 HP lets a few hits end him.
        game.Server.Sessions[0].Rows[0].HP = 3000;
        bool lost = true;
        // While lost is true, each MinusHP post is answered as a 404 and counted by hits.
        var hits = game.Fail("InGame/MinusHP.php", () => lost);
        game.Tap("PlayerUI.S0");
        var alice = game.Find<Player>();
        game.Until(() => alice.anim.state == "S0", 5, "alice's S0");
        game.Until(() => game.Find<DestroyObject>()?.name == "S0(Clone)", 5, "the S0 effect");
        game.Wait(2);
        // During 2 s of lost answers, the client is expected to have sent its hit again more than
        // once.
        Assert.InRange(hits(), 2, 6);
        lost = false;
        // Once answers come through, a resent hit lands and shows as damage text over bob.
        game.UntilShown("bob/PlayerCanvas(Clone)/DMG Text(Clone): -", 5);
        game.UntilShown("GameOver/Rank: 1");
        Assert.Equal("Dead", game.Server.Sessions[0].Rows[0].State);
        game.Until(() => game.Player("alice").Victory == 1, 5, "the Victory");
        Assert.Contains("GameOver/Killed: 1", game.Screen);
        Assert.Equal(1, game.Player("alice").Killed);

        game.Tap("PlayerUI.Out");
        game.UntilShown("Interface/Name: alice[");
        // Leaving the match resets alice's SID on the server to "null".
        Assert.Equal("null", game.Player("alice").SID);
    }

    [Fact]
    public void ALostRewardRequestIsSentAgainASecondLaterWithTheVictory()
    {
        using var game = Match();
        bool lost = true;
        var posts = game.Fail("InGame/Reward.php", () => lost);
        // alice's kill is posted directly; an ATK of 60000 is above the full HP of 56780.
        game.Post("InGame/MinusHP.php", "SID", "s1", "Name", "alice", "Target", "bob", "ATK", "60000");
        game.UntilShown("GameOver/Rank: 1");
        game.Wait(2);
        // Two to four Reward posts in about 2 s, that is about one a second, while they are lost.
        Assert.InRange(posts(), 2, 4);
        lost = false;
        game.Until(() => game.Player("alice").Victory == 1, 5, "the Victory");
        // The victory is counted once, with no loss.
        Assert.Equal(0, game.Player("alice").Loss);
    }

    [Fact]
    public void TheJoystickMovesThePlayerNearTheOtherAndTheOtherSidePlaysItsSkill()
    {
        using var game = Match("0", "YoRHa");
        var alice = game.Find<Player>();
        // bob syncs at z 0 and alice starts at z 4, so moving back brings her nearer.
        Assert.Equal(4, alice.transform.position.z);
        game.Tap("Joystick.Vertical -1");
        game.Wait(1);
        Assert.Equal("RunBack", alice.anim.state);
        game.UntilShown("Target/Name: bob", 1);
        game.Tap("Joystick.Vertical 0");
        // After releasing the stick, alice stops between z 2 and z 3.2, close enough for bob to be
        // her target.
        Assert.InRange(alice.transform.position.z, 2, 3.2f);
        // Rows[1] is alice's row, since bob joined before her.
        var row = game.Server.Sessions[0].Rows[1];
        game.Until(() => float.Parse(row.pz) < 3.2f && row.Doing == "Idle", 2, "alice's position and Idle on the server");

        // A Sync whose Doing is S0 makes the client play bob's S0 on his OtherPlayer.
        BobSync(game, "S0", "0");
        var bob = game.Find<OtherPlayer>();
        game.Until(() => bob.anim.state == "S0", 5, "bob's S0");
        Assert.NotNull(bob.GetComponent<YoRHa>());
        game.Until(() => bob.GetComponentsInChildren<DestroyObject>().Length == 1, 1, "YoRHa's S0 effect");
    }

    [Theory]
    [InlineData("GokuBlackRose")]
    [InlineData("YoRHa")]
    public void ARespawnDuringASkillFreesThePlayer(string character)
    {
        using var game = Match(inLobby: lobby =>
        {
            lobby.Player("alice").PlayCharacter = character;
            // Waits up to 3 s until the client's PlayerData has picked up the character that was
            // set on the server.
            lobby.Until(() => lobby.Find<PlayerData>().PlayCharacter == character, 3, character);
        });
        game.UntilShown("Target/Name: bob");
        var alice = game.Find<Player>();
        Assert.Contains(alice.GetComponentsInChildren<MonoBehaviour>(), c => c.GetType().Name == character);
        game.Tap("PlayerUI.S0");
        // LookAtTarget on and root motion off show the skill is under way.
        game.Until(() => alice.LookAtTarget && !alice.anim.applyRootMotion, 5, "alice's S0");
        game.Tap("PlayerUI.Respawn");
        // Tap runs one frame, so Respawn is expected to clear the skill state within that frame.
        Assert.False(alice.Busy);
        Assert.False(alice.LookAtTarget);
        Assert.True(alice.anim.applyRootMotion);
    }

    [Fact]
    public void AMouseDragTurnsTheLobbyModelAndThePlayer()
    {
        using var game = Match(inLobby: lobby =>
        {
            var model = lobby.Find<RotateCharacter>().transform;
            Assert.Equal(0, model.rotation.eulerAngles.y);
            lobby.Tap("drag RotateCharacter 200");
            Assert.NotEqual(0, model.rotation.eulerAngles.y);
        });
        var alice = game.Find<Player>();
        Assert.Equal(0, alice.transform.rotation.eulerAngles.y);
        // The drag moves the mouse 200 pixels over the Player; the test checks only that the yaw
        // changes.
        game.Tap("drag Player 200");
        var turned = alice.transform.rotation.eulerAngles.y;
        Assert.NotEqual(0, turned);
        var row = game.Server.Sessions[0].Rows[1];
        // alice's yaw must reach her server row within 0.01 degrees in 2 s.
        game.Until(() => Math.Abs(float.Parse(row.ry) - turned) < 0.01f, 2, "alice's rotation on the server");
    }

    [Fact]
    public void ThePlayerWhoseHPReachesZeroLosesAndPlusHPHeals()
    {
        using var game = Match();
        var rows = game.Server.Sessions[0].Rows;
        game.Post("InGame/MinusHP.php", "SID", "s1", "Name", "bob", "Target", "alice", "ATK", "1000");
        // alice takes exactly the ATK here: 56780 − 1000 = 55780.
        game.UntilShown("InGame(Clone)/HP: 55780/56780");
        game.UntilShown("alice/PlayerCanvas(Clone)/DMG Text(Clone): -1000");
        game.Wait(10);
        game.Tap("PlayerUI.PlusHP");
        game.UntilShown("InGame(Clone)/HP: 56780/56780");
        // One use of PlusHP heals to full and leaves a count of 24.
        Assert.Contains("InGame(Clone)/HPCount: 24", game.Screen);

        // 60000 is above alice's 56780 HP, so she dies and a game-over rank shows.
        game.Post("InGame/MinusHP.php", "SID", "s1", "Name", "bob", "Target", "alice", "ATK", "60000");
        game.UntilShown("GameOver/Rank:");
        game.Until(() => game.Player("alice").Loss == 1, 5, "the Loss");
        Assert.Equal(0, game.Player("alice").Victory);
        // bob leaves after alice has died; his row must read Dead.
        game.Post("InGame/Out.php", "SID", "s1", "Name", "bob");
        Assert.Equal("Dead", rows.Find(r => r.Player.Name == "bob").State);
        game.Wait(3);
        // alice still ranks second, and she gains no victory from bob's leaving.
        Assert.Contains("GameOver/Rank: 2", game.Screen);
        Assert.Equal(0, game.Player("alice").Victory);

        game.Tap("PlayerUI.Restart");
        game.UntilShown("Interface/Name: alice[");
        // Restart also resets alice's SID to "null".
        Assert.Equal("null", game.Player("alice").SID);
    }

    [Fact]
    public void APartyWaitsForAnotherSideItsMembersShowTheirHPAndAPausedPlayerIsAway()
    {
        using var game = new Game();
        game.Post("OutGame/LoginSystem/Login.php", "Name", "bob", "Password", "pw");
        game.Post("OutGame/LoginSystem/Login.php", "Name", "carol", "Password", "pw");
        game.SignIn("alice");
        game.Tap("Party.CREATE");
        game.UntilShown("Interface/LeaveParty/Label");
        var party = game.Player("alice").Party;
        // bob joins the party and is marked Ready, so alice's Play takes both into a session.
        game.Join("bob");
        game.Post("OutGame/Party/ChangeState.php", "ID", party, "PlayerID", game.Player("bob").ID, "State", "Ready");
        game.UntilShown("PartyPrefabe(Clone)/Name: bob[Ready]");
        game.Tap("PlayButton.ButtonVoid");
        // Two party players out of 20 is not enough, so the session stays Waiting.
        game.UntilShown("Wait/PlayersCount: 2/20");
        game.Wait(2);
        Assert.Equal("Waiting", game.Server.Sessions[0].State);
        // carol joins by herself, under a different SID, and the waiting session starts with her
        // in it.
        game.Post("OutGame/Play/SoloJoin.php", "ID", game.Player("carol").ID, "RandomSID", "s2", "Place", "Woods");
        game.UntilShown("InGame(Clone)/Name: alice");
        game.UntilShown("Players/carol/PlayerCanvas(Clone)/Name: carol");
        game.UntilShown("Member(Clone)/Name: bob", 3);
        Assert.Contains("Member(Clone)/HP: 56780/56780", game.Screen);
        // The member list shows only party members: bob, not carol.
        Assert.DoesNotContain("Member(Clone)/Name: carol", game.Screen);
        Assert.DoesNotContain("GameOver/Rank", game.Screen);

        var row = game.Server.Sessions[0].Rows.Find(r => r.Player.Name == "alice");
        game.Tap("pause");
        // Pausing the app marks alice Away on the server; resuming marks her Alive again.
        game.Until(() => row.State == "Away", 3, "Away");
        game.Tap("resume");
        game.Until(() => row.State == "Alive", 3, "Alive");

        var alice = game.Find<Player>();
        alice.MyCamera.transform.localPosition = Vector3.zero;
        game.Tap("PlayerUI.RestCamera");
        // RestCamera puts the camera back at a local height of 3.45.
        Assert.Equal(3.45f, alice.MyCamera.transform.localPosition.y);
        alice.Busy = true;
        game.Tap("PlayerUI.Respawn");
        game.Wait(0.1f);
        // Respawn clears a Busy flag even when it was set directly.
        Assert.False(alice.Busy);
    }
}
