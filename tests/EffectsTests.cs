using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EffectsTests
{
    /// <summary>
    /// Matches only the objects Host.Scene returns, not their children, unlike Game.Find, which
    /// searches children too.
    /// </summary>
    static GameObject[] Named(string name) { return Host.Scene().Where(r => r.name == name).ToArray(); }

    [Fact]
    public void ModelsAppearWithTheTeleportAndLeaveWithTheSmoke()
    {
        using var game = new Game();
        game.Post("OutGame/LoginSystem/Login.php", "Name", "bob", "Password", "pw");
        game.Tap("Launcher.Name alice");
        game.Tap("Launcher.Password pw");
        game.Tap("Launcher.Login");
        // While OutGame or p0P is not there yet, the ?. chain gives null, and null == 1 is false,
        // so Until keeps running frames for up to 5 s.
        game.Until(() => game.Find<OutGame>()?.p0P?.GetComponentsInChildren<RotateCharacter>().Length == 1, 5, "the lobby model");
        Assert.Equal("GokuBlackRose(Clone)", game.Find<OutGame>().p0P.GetComponentsInChildren<RotateCharacter>()[0].name);
        // The teleport must appear within 1 s of the model, and at p0P's position.
        game.Until(() => Named("RespawnTeleport(Clone)").Length == 1, 1, "the teleport effect");
        Assert.Equal(game.Find<OutGame>().p0P.position, Named("RespawnTeleport(Clone)")[0].transform.position);
        // The teleport is expected to be gone 1.1 s later.
        game.Wait(1.1f);
        Assert.Empty(Named("RespawnTeleport(Clone)"));

        game.Tap("Party.CREATE");
        game.UntilShown("Interface/LeaveParty/Label");
        var party = game.Player("alice").Party;
        game.Join("bob");
        game.Until(() => game.Find<OutGame>().p1P.GetComponentsInChildren<RotateCharacter>().Length == 1, 5, "bob's model");
        // bob's leave is posted as another client would send it, with NextLeader "null".
        game.Post("OutGame/Party/Out.php", "ID", party, "PlayerID", game.Player("bob").ID, "NextLeader", "null");
        game.Until(() => Named("RespawnSmoke(Clone)").Length == 1, 5, "the smoke");
        // 2.1 s after the smoke shows, bob's model must be gone from p1P.
        game.Wait(2.1f);
        Assert.Empty(game.Find<OutGame>().p1P.GetComponentsInChildren<RotateCharacter>());
    }

    [Fact]
    public void EffectComponentsDoTheirPart()
    {
        using var game = new Game();
        var target = new GameObject("Enemy");
        target.transform.position = new Vector3(10, 0, 10);
        // Loads a prefab under Characters/, places it at the origin and points its Target
        // component at the Enemy at (10, 0, 10).
        GameObject Spawn(string path)
        {
            var prefab = Resources.Load<GameObject>("Characters/" + path);
            var effect = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
            effect.GetComponent<Target>().target = target;
            return effect;
        }

        var smooth = Spawn("GokuBlackRose/Skills/Prefabes/S0");
        var realistic = Spawn("GokuBlackRose/Skills/Prefabes/S1/S1");
        var circuit = Spawn("GokuBlackRose/Skills/Prefabes/S2");
        var fire = Spawn("GokuBlackRose/Skills/Prefabes/S3/S3");
        // Set before the YoRHa S0 is spawned, so that its QualityObjects sees the "Hight" setting,
        // spelled as the code uses it.
        PlayerPrefs.SetString("Quality", "Hight");
        var quality = Spawn("YoRHa/Skills/Prefabes/S0");
        game.Wait(0.1f);
        Assert.True(Vector3.Distance(smooth.transform.position, target.transform.position) < 0.1f);
        Assert.Equal(13, fire.transform.position.x);
        Assert.Equal("Materials/Effects/Fire", fire.GetComponent<Renderer>().material.name);
        Assert.Equal("Particles/Additive", fire.GetComponent<Renderer>().material.shader.name);
        Assert.True(quality.GetComponent<QualityObjects>().HightLights[0].activeSelf);
        var circuitPart = circuit.GetComponentsInChildren<ExplosionCircuit>()[0];
        Assert.Equal(circuitPart.Target.transform.position.z, circuitPart.transform.position.z, 1);
        var flash = realistic.GetComponent<ActiveObj>().obj;
        Assert.False(flash.activeSelf);
        game.Wait(1);
        Assert.True(flash.activeSelf);
        // The effect sits at the origin and the enemy at (10, 0, 10), so facing the enemy is a yaw
        // of atan2(10, 10) = 45 degrees.
        Assert.Equal(45, realistic.GetComponent<GetTarget>().Effect.transform.rotation.eulerAngles.y, 1);
        game.Wait(3);
        // The checks come 4.1 s after spawning; destroyed objects compare equal to null through
        // Unity's overloaded ==.
        Assert.True(quality == null && smooth == null);
        Assert.True(realistic != null);

        game.Find<GameController>().LoadingScreen.SetActive(true);
        game.Wait(0.25f);
        // The Resources stub names loaded art after its path, so the sprite's name shows which
        // frame folder it came from.
        Assert.StartsWith("Sys/UI/Loading/", game.Find<GIFAnimation>().GetComponent<Image>().sprite.name);

        var dmg = Object.Instantiate(Resources.Load<GameObject>("InGame/Player/DMG Text"), Vector3.zero, Quaternion.identity);
        game.Wait(0.5f);
        // The damage text is expected to have faded by 0.5 s and to have been destroyed by 1.1 s.
        Assert.True(dmg.GetComponent<Text>().color.a < 1);
        game.Wait(0.6f);
        Assert.True(dmg == null);
    }
}
