/*
 * Drives the lobby after sign-in: the first-login reward, the settings tabs, language switching,
 * opening and closing windows, player and character info, the store and account changes.
 * Assertions read game.Screen, a text dump with lines such as "Path/Child: value", and the
 * server's player records through game.Player. Some steps wait a fixed time before the next tap or
 * read. For the Friends window, the animator reaches "End" and the window is hidden only after
 * about a second.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UPersian.Utils;
using Xunit;

public class LobbyTests
{
    [Fact]
    public void ANewAccountGetsYoRHaAsLoginReward()
    {
        using var game = new Game();
        game.SignIn("alice");
        Assert.Contains("LoginRewardCharacter/Name: YoRHa", game.Screen);
        Assert.Contains("LoginRewardCharacter/Avatar: Characters/YoRHa/YoRHa", game.Screen);
        // Taking the reward closes its panel and sets the account's FirstLogin to "NO" on the
        // server record.
        game.Tap("GameController.ReceiptLoginRewardCharacter");
        Assert.DoesNotContain("LoginRewardCharacter", game.Screen);
        Assert.Equal("NO", game.Player("alice").FirstLogin);

        // The store opens on the equipped GokuBlackRose. The next entry is YoRHa, which the reward
        // already granted, so it offers Equip instead of a price.
        game.Tap("OutGame.STORE");
        game.UntilShown("Store/Name: GokuBlackRose");
        game.UntilShown("Store/Equipped/Label");
        game.Tap("Store.Next");
        game.UntilShown("Store/Name: YoRHa");
        game.UntilShown("Store/Equip/Label");
    }

    [Fact]
    public void SettingsChangeQualityVolumeMusicAndLanguage()
    {
        using var game = new Game();
        game.SignIn("alice");
        game.Tap("OutGame.SETTINGS");
        Assert.Contains("Settings/GameSettings/Flag: OutGame/UI/Icons/Flags/US", game.Screen);
        // Quality index 0 is saved under the name "Low" and is also applied through
        // QualitySettings.
        game.Tap("GameSettings.QualityValue 0");
        game.Tap("GameSettings.ChangeQuality");
        Assert.Equal("Low", PlayerPrefs.GetString("Quality"));
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        // The slider value reaches AudioListener.volume only after a short wait, so the test reads
        // it after 0.1 seconds.
        game.Tap("GameSettings.VolumeSlider 0.3");
        game.Wait(0.1f);
        Assert.Equal(0.3f, AudioListener.volume);
        var music = game.Find<GameController>().BackGroundMusic.gameObject;
        game.Tap("GameSettings.BackGroundMusic false");
        Assert.False(music.activeSelf);
        game.Tap("GameSettings.BackGroundMusic true");
        Assert.True(music.activeSelf);

        // The player-info tab shows the ReName form and removes the extended sliders of the
        // game-settings tab.
        game.Tap("GameSettings.PLAYER_INFO");
        Assert.NotNull(game.Find<ReName>());
        Assert.Null(game.Find<UISliderExtended>());
        game.Tap("GameSettings.GAME_SETTINGS");
        // One ChangeLanguage tap switches from the US flag to the EG flag. Expected Arabic labels
        // are passed through RtlFix so they match the shaped right-to-left text on screen.
        game.Tap("GameSettings.ChangeLanguage");
        game.Wait(0.1f);
        Assert.Contains("Flag: OutGame/UI/Icons/Flags/EG", game.Screen);
        Assert.Contains("LanguageLabel: " + "اللغة".RtlFix(), game.Screen);
        game.Tap("GameSettings.HELP");
    }

    [Fact]
    public void LanguageBoundTextsFollowTheLanguage()
    {
        using var game = new Game();
        game.SignIn("alice");
        Assert.Contains("Interface/Place: Woods", game.Screen);
        Assert.Contains("Interface/Mode: Solo", game.Screen);
        Assert.Contains("Interface/StoreLabel: Store", game.Screen);
        game.Tap("OutGame.SETTINGS");
        game.Tap("GameSettings.ChangeLanguage");
        game.Tap("OutGame.INTERFACE");
        game.Wait(0.1f);
        Assert.Contains("Interface/Place: " + "الغابة".RtlFix(), game.Screen);
        Assert.Contains("Interface/Mode: " + "فردي".RtlFix(), game.Screen);
        Assert.Contains("Interface/StoreLabel: " + "المتجر".RtlFix(), game.Screen);
        // Every character of the shown store label must fall in U+FE70 to U+FEFF, the Arabic
        // Presentation Forms-B block. This shows the text was shaped into presentation forms
        // rather than left as plain Arabic letters.
        var store = game.Screen.Split('\n').First(line => line.Contains("Interface/StoreLabel: ")).Split(": ")[1].Trim();
        Assert.All(store, c => Assert.InRange(c, '\uFE70', '\uFEFF'));
        // The party-created notice and the Mode label also follow the chosen language.
        game.Tap("Party.CREATE");
        game.UntilShown("Notification(Clone)/Text: " + "تم إنشاء الفريق".RtlFix());
        game.UntilShown("Interface/Mode: " + "فريق".RtlFix());
    }

    [Fact]
    public void LobbyWindowsOpenAndClose()
    {
        using var game = new Game();
        game.SignIn("alice");
        var outGame = game.Find<OutGame>();
        // Looks a window up by name in outGame.Windows. Array.Find returns null for a name that is
        // not there.
        GameObject Window(string name) { return System.Array.Find(outGame.Windows, w => w.name == name); }
        // Settings replaces the Interface window, while Friends opens on top of it and leaves
        // Interface active.
        game.Tap("OutGame.SETTINGS");
        Assert.True(Window("Settings").activeSelf);
        Assert.False(Window("Interface").activeSelf);
        game.Tap("OutGame.FRIENDS");
        Assert.True(Window("Friends").activeSelf && Window("Interface").activeSelf);
        // A second Friends tap first plays the "End" state. The window is deactivated only after
        // about a second, which is why the test waits 1.1 seconds.
        game.Tap("OutGame.FRIENDS");
        Assert.Equal("End", Window("Friends").GetComponent<Animator>().state);
        game.Wait(1.1f);
        Assert.False(Window("Friends").activeSelf);
        // The store brings up the ItemsP model area. Closing it brings back Interface together
        // with the PlayersP area.
        game.Tap("OutGame.STORE");
        Assert.True(Window("Store").activeSelf && outGame.ItemsP.gameObject.activeSelf);
        game.Tap("OutGame.STORE");
        Assert.False(Window("Store").activeSelf);
        Assert.True(Window("Interface").activeSelf && outGame.PlayersP.gameObject.activeSelf);
        game.Tap("OutGame.CHARACTERINFO");
        Assert.True(Window("Character Info").activeSelf);
        game.Tap("OutGame.COINSSTORE");
        Assert.True(Window("Coins Store").activeSelf);
        game.Tap("OutGame.INTERFACE");
        // Each ChatAnimation tap toggles the chat animator between "Long" and "Short".
        game.Tap("InterFace.ChatAnimation");
        Assert.Equal("Long", game.Find<InterFace>().ChatUI.GetComponent<Animator>().state);
        game.Tap("InterFace.ChatAnimation");
        Assert.Equal("Short", game.Find<InterFace>().ChatUI.GetComponent<Animator>().state);

        game.Tap("Party.CREATE");
        // PlayerData.Party holds the string "null" when there is no party, so the test waits for
        // any other value.
        game.Until(() => game.Find<PlayerData>().Party != "null", 5, "the party");
        game.Tap("OutGame.STORE");
        // While alice is in a party, the store is refused with a notice and its window stays
        // closed.
        game.UntilShown("Notification(Clone)/Text: You must leave the party first");
        Assert.False(Window("Store").activeSelf);
    }

    [Fact]
    public void PlayerInfoShowsOnesOwnLevelAndVip()
    {
        using var game = new Game();
        game.SignIn("alice");
        // EXP and ChargeCount are set directly on the server record. The panel below shows them as
        // 250/1000 and 2/3, and the wait comes before the panel is opened.
        game.Player("alice").EXP = 250;
        game.Player("alice").ChargeCount = 2;
        game.Wait(1.1f);
        game.Tap("OutGame.PLAYERINFO");
        game.UntilShown("PlayerInfoUI/Name: alice[0]");
        Assert.Contains("PlayerInfoUI/LevelFrame/Exp: 250/1000", game.Screen);
        Assert.Contains("PlayerInfoUI/VIPFrame/ChargeCount: 2/3", game.Screen);
        Assert.Contains("PlayerInfoUI/VIPIcon", game.Screen);
        // When the panel shows one's own info, it has no AddFriend button.
        Assert.DoesNotContain("PlayerInfoUI/AddFriend", game.Screen);
        game.Tap("PlayerInfo.Close");
        game.Wait(1.1f);
        Assert.DoesNotContain("PlayerInfoUI", game.Screen);
    }

    [Fact]
    public void CharacterInfoShowsTheEquippedCharacter()
    {
        using var game = new Game();
        game.SignIn("alice");
        game.Tap("OutGame.STORE");
        game.UntilShown("Store/Equipped/Label");
        game.Tap("Store.Next");
        game.UntilShown("Store/Equip/Label");
        // After YoRHa is equipped, Character Info shows that character's avatar and stats instead
        // of the default GokuBlackRose.
        game.Tap("Store.Equip");
        game.UntilShown("Notification(Clone)/Text: Character Equipped");
        game.Wait(1.1f);
        game.Tap("OutGame.CHARACTERINFO");
        Assert.Contains("Character Info/Name: YoRHa", game.Screen);
        Assert.Contains("Character Info/Avatar: Characters/YoRHa/YoRHa", game.Screen);
        Assert.Contains("Character Info/ATK: 2839", game.Screen);
        Assert.Contains("Character Info/DEF: 946.3333", game.Screen);
        Assert.Contains("Character Info/HP: 56780", game.Screen);
    }

    [Fact]
    public void TheStoreSellsWhatIsNotOwnedForEnoughCurrencyAndEquipsIt()
    {
        using var game = new Game();
        game.SignIn("alice");
        // The login reward grants YoRHa, so the test removes it to make the store treat it as not
        // owned.
        game.Player("alice").Characters.Remove("YoRHa");
        game.Tap("OutGame.STORE");
        game.UntilShown("Store/Equipped/Label");
        game.Tap("Store.Next");
        // The unowned entry shows a price of 800, a sale label of -200 and the NEW state, and is
        // paid in Crystal.
        game.UntilShown("Store/Buy/Price: 800");
        Assert.Contains("Store/Buy/Sale: -200", game.Screen);
        Assert.Contains("Store/Buy/State: NEW", game.Screen);
        Assert.Contains("Store/Buy/Coin: Sys/UI/Icons/Coins/Crystal", game.Screen);
        Assert.Equal("YoRHa(Clone)", game.Find<OutGame>().ItemsP.GetComponentsInChildren<RotateCharacter>()[0].name);

        game.Wait(2);
        game.Tap("Store.Buy");
        // Alice starts with 100 Crystal, below the price of 800, so the purchase is refused and
        // her balance is unchanged.
        game.UntilShown("Notification(Clone)/Text: Currency is not enough");
        Assert.Equal(100, game.Player("alice").Crystal);

        game.Player("alice").Crystal = 1000;
        game.Wait(2);
        game.Tap("Store.Buy");
        game.UntilShown("Notification(Clone)/Text: Character was purchased");
        game.UntilShown("Store/Equip/Label");
        // With 1000 Crystal the purchase succeeds: 1000 - 800 leaves 200, and the entry switches
        // to Equip.
        Assert.Equal(200, game.Player("alice").Crystal);

        game.Tap("Store.Equip");
        game.UntilShown("Store/Equipped/Label");
        game.Wait(1.1f);
        // Back returns to GokuBlackRose, which is now only equippable. Closing the store shows the
        // YoRHa avatar and puts the YoRHa model in slot p0P.
        game.Tap("Store.Back");
        game.UntilShown("Store/Name: GokuBlackRose");
        game.UntilShown("Store/Equip/Label");
        game.Tap("OutGame.STORE");
        game.UntilShown("Interface/Avatar: Characters/YoRHa/YoRHa");
        game.Until(() => game.Find<OutGame>().p0P.GetComponentsInChildren<RotateCharacter>()[0].name == "YoRHa(Clone)", 3, "the YoRHa model");
    }

    [Fact]
    public void AccountChangesAreCheckedAndSaved()
    {
        using var game = new Game();
        // Registering bobby and setting his email first gives the rename and email checks below a
        // taken name and a taken address.
        game.Post("OutGame/LoginSystem/Login.php", "Name", "bobby", "Password", "pw");
        game.Post("OutGame/LoginSystem/Changes/ReEmail.php", "ID", game.Player("bobby").ID, "Value", "bobby@example.com");
        game.SignIn("alice");
        game.Tap("OutGame.SETTINGS");
        game.Tap("GameSettings.PLAYER_INFO");
        game.Tap("ReName.Value ab");
        game.Tap("ReName.To_WWW");
        game.UntilShown("Notification(Clone)/Text: Please fill out the fields");
        game.Tap("ReName.Value bobby");
        game.Tap("ReName.To_WWW");
        game.UntilShown("Notification(Clone)/Text: Username Exists");
        game.Tap("ReName.Value alicia");
        game.Tap("ReName.To_WWW");
        game.UntilShown("Notification(Clone)/Text: Successfully Changed");
        game.Tap("OutGame.INTERFACE");
        game.UntilShown("Interface/Name: alicia[0]");

        game.Tap("OutGame.SETTINGS");
        game.Tap("ReEmail.Value a@b.c");
        game.Tap("ReEmail.To_WWW");
        game.UntilShown("Notification(Clone)/Text: Please fill out the fields");
        game.Tap("ReEmail.Value bobby@example.com");
        game.Tap("ReEmail.To_WWW");
        game.UntilShown("Notification(Clone)/Text: Email Exists");
        game.Tap("ReEmail.Value alicia@example.com");
        game.Tap("ReEmail.To_WWW");
        game.UntilShown("Notification(Clone)/Text: Successfully Changed");
        Assert.Equal("alicia@example.com", game.Player("alicia").Email);

        game.Tap("RePassword.Value abc");
        game.Tap("RePassword.To_WWW");
        game.UntilShown("Notification(Clone)/Text: Please fill out the fields");
        game.Tap("RePassword.Value secret");
        game.Tap("RePassword.To_WWW");
        // A password change shows no notice that the test checks, so it polls the server record
        // until the new password is stored.
        game.Until(() => game.Player("alicia").Password == "secret", 3, "the new password");
    }
}
