// The host: does the engine's part for the game's scripts. It builds the scene "Main" and the
// prefabs the scripts load (art is left blank), runs the frames at real time and takes typed
// commands in place of taps, keys and the screen. Start: dotnet run --project host -- SERVER_URL
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UPersian.Components;

public static class Host
{
    /// <summary>
    /// Seconds of game time per frame; Main also paces real time by it, so the loop aims at 50
    /// frames per second.
    /// </summary>
    public const float FrameTime = 0.02f;

    /// <summary>
    /// Builds the game, then repeats one step per frame: run the frame, take at most one queued
    /// command, and sleep off what remains of the step. Commands arrive as stdin lines, one per
    /// line.
    /// </summary>
    public static void Main(string[] args)
    {
        Setup(args[0]);
        var lines = new BlockingCollection<string>();
        // Reads stdin on its own thread so the frame loop never blocks on input; at end of input
        // it queues "quit", which ends Main. As a background thread it does not keep the process
        // alive after Main returns.
        new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.Add("quit"); }) { IsBackground = true }.Start();
        var clock = Stopwatch.StartNew();
        // next is the real time at which the current frame's step ends; waitUntil is the real time
        // before which no command is taken.
        double next = 0, waitUntil = 0;
        while (true)
        {
            Loop.Frame(FrameTime);
            next += FrameTime;
            // Commands are taken only when no wait is pending and only one per frame, so a burst
            // of lines is spread over consecutive frames with game time passing between them.
            if (clock.Elapsed.TotalSeconds >= waitUntil && lines.TryTake(out var line))
            {
                if (line.Trim() == "quit") return;
                // "wait 1.5" keeps frames running but holds later commands for 1.5 real seconds;
                // the wait line itself prints nothing.
                if (line.StartsWith("wait ")) waitUntil = clock.Elapsed.TotalSeconds + double.Parse(line.Substring(5));
                else Console.Write(Command(line));
            }
            // It sleeps only when ahead of schedule: after 10 frames next is 0.2, so at 0.15
            // seconds elapsed the loop sleeps 0.05. When behind, frames run back to back until the
            // clock catches up.
            var rest = next - clock.Elapsed.TotalSeconds;
            if (rest > 0) Thread.Sleep(TimeSpan.FromSeconds(rest));
        }
    }

    /// <summary>Registers the prefabs and the scene, and loads the scene with the game server's address.</summary>
    public static void Setup(string server)
    {
        // Invariant culture on all threads makes the parses in Main and Command read "1.5" with a
        // dot on any machine locale. It also formats the numbers that scripts turn into text the
        // same way everywhere.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Prefabs();
        // The scene is registered as a builder with the server address captured, so MainScene runs
        // when "Main" is loaded.
        SceneManager.Add("Main", () => MainScene(server));
        SceneManager.LoadScene("Main");
        // Two frames after loading let the new scene's objects run their first updates before any
        // command is taken.
        Wait(2 * FrameTime);
    }

    /// <summary>Runs frames for the given seconds of game time, as fast as they go.</summary>
    public static void Wait(float seconds)
    {
        // Unlike Main, this never sleeps. The count advances in float steps: Wait(2 * FrameTime)
        // runs frames at t = 0 and t = 0.02, so two frames.
        for (float t = 0; t < seconds; t += FrameTime) Loop.Frame(FrameTime);
    }

    /// <summary>One typed command: Type.Method, Type.field value, drag Type DX, pause, resume or show.</summary>
    public static string Command(string line)
    {
        // Returns the text to print: an empty string means the command ran with nothing to report,
        // and each error message ends in a newline.
        line = line.Trim();
        if (line == "") return "";
        if (line == "show") return Show();
        // pause sends true and resume sends false to every OnApplicationPause handler through
        // Loop.Broadcast.
        if (line == "pause" || line == "resume") { Loop.Broadcast("OnApplicationPause", line == "pause"); return ""; }
        // Splitting into at most two parts keeps the rest of the line whole, so "Launcher.Name a
        // b" sets the text to "a b".
        var parts = line.Split(new[] { ' ' }, 2);
        if (parts[0] == "drag")
        {
            // The drag argument is "Type DX"; for example, "drag Joystick 40" presses over the
            // first active Joystick and moves 40 pixels right.
            var drag = parts[1].Split(' ');
            var pressed = First(drag[0]);
            if (pressed == null) return "no active " + drag[0] + "\n";
            Drag(pressed.gameObject, float.Parse(drag[1]));
            return "";
        }
        // Every other command needs Type.member, where the type is the component's short class
        // name without namespace.
        var dot = parts[0].IndexOf('.');
        if (dot < 0) return "unknown command: " + line + "\n";
        string typeName = parts[0].Substring(0, dot), member = parts[0].Substring(dot + 1);
        var target = First(typeName);
        if (target == null) return "no active " + typeName + "\n";
        // With no value, the member is a parameterless public instance method, called as a button
        // press would call it, e.g. "AddFriend.To_WWW".
        if (parts.Length == 1)
        {
            // Type.EmptyTypes selects only the overload without parameters, so a method that takes
            // arguments is reported as missing.
            var method = target.GetType().GetMethod(member, BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes);
            if (method == null) return "no button " + line + "\n";
            // Reflection wraps whatever the method throws in TargetInvocationException; the inner
            // exception is returned as text, so a script failure is printed and the frame loop
            // keeps running.
            try { method.Invoke(target, null); } catch (TargetInvocationException e) { return e.InnerException + "\n"; }
            return "";
        }
        // With a value, the member is a public instance field. For example, "AddFriend.PlayerName
        // Bob" stores the string as it is, and an int field set from "3" gets the number 3.
        var field = target.GetType().GetField(member, BindingFlags.Public | BindingFlags.Instance);
        if (field == null) return "no field " + parts[0] + "\n";
        var value = field.GetValue(target);
        // UI controls held in the field are changed in place rather than replaced, so every script
        // holding that control sees the new text, slider value or toggle state.
        if (value is InputField input) input.text = parts[1];
        else if (value is Slider slider) slider.value = float.Parse(parts[1]);
        else if (value is Toggle toggle) toggle.isOn = bool.Parse(parts[1]);
        else field.SetValue(target, Convert.ChangeType(parts[1], field.FieldType, CultureInfo.InvariantCulture));
        return "";
    }

    /// <summary>
    /// Returns the first MonoBehaviour whose class name matches exactly, searching each root of the
    /// active scene with its children in order. With several matches the first one found wins, and
    /// it returns null when there is none.
    /// </summary>
    static MonoBehaviour First(string typeName)
    {
        return Scene().SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>()).FirstOrDefault(c => c.GetType().Name == typeName);
    }

    /// <summary>The mouse pressed over the object at the screen's centre, moved dx pixels to the right over five frames, released.</summary>
    static void Drag(GameObject over, float dx)
    {
        // The pointer starts at the screen centre; the object under it is given directly by the
        // over argument rather than found from that position.
        var start = new Vector3(Camera.ScreenWidth / 2, Camera.ScreenHeight / 2, 0);
        // Six pressed frames at offsets dx * i / 5: with dx 40, the pointer moves through 0, 8,
        // 16, 24, 32 and 40.
        for (int i = 0; i <= 5; i++)
        {
            Input.Mouse(over, start + new Vector3(dx * i / 5, 0, 0));
            Loop.Frame(FrameTime);
        }
        // A null object marks the release at the final offset, and one more frame lets the scripts
        // see it.
        Input.Mouse(null, start + new Vector3(dx, 0, 0));
        Loop.Frame(FrameTime);
    }

    /// <summary>
    /// The roots of the active scene, which First and Show search from.
    /// </summary>
    public static GameObject[] Scene() { return SceneManager.GetActiveScene().GetRootGameObjects(); }

    /// <summary>The screen: each active Text and Image by its object's path.</summary>
    public static string Show()
    {
        var screen = new StringBuilder();
        // One output line for each Graphic found under the roots.
        foreach (var g in Scene().SelectMany(r => r.GetComponentsInChildren<Graphic>()))
        {
            var path = g.name;
            // Builds the path by prefixing each parent's name, e.g. "OutGame/Interface/Gold".
            for (var t = g.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
            // A Text prints its text; any other Graphic is read as an Image and prints its
            // sprite's name, or nothing when no sprite is set.
            screen.AppendLine(path + ": " + (g is Text text ? text.text : ((Image)g).sprite?.name));
        }
        return screen.ToString();
    }

    /// <summary>
    /// Creates a named object, or a root when parent is null; SetParent with false keeps its local
    /// position, rotation and scale rather than the world ones.
    /// </summary>
    static GameObject Go(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        // The object is deactivated after being parented, so it and its later children stay hidden
        // until a script shows them.
        if (!active) go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Makes a new object with one component of type T and returns that component, so builders can
    /// wire its fields directly.
    /// </summary>
    static T Child<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return Go(name, parent, active).AddComponent<T>();
    }

    /// <summary>
    /// A plain Text with fixed or empty text, for values the scripts write.
    /// </summary>
    static Text Label(string name, Transform parent, string text = "")
    {
        var label = Child<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>A text that can show Arabic: the game's RtlText, which shapes and orders what it shows.</summary>
    static Text Rtl(string name, Transform parent) { return Child<RtlText>(name, parent); }

    /// <summary>
    /// A translatable label: it starts in English and carries a Language component with the US and
    /// EG text, the same two codes the scripts compare PlayerPrefs "Language" against.
    /// </summary>
    static Text Label(string name, Transform parent, string us, string eg)
    {
        var label = Rtl(name, parent);
        label.text = us;
        var language = label.gameObject.AddComponent<Language>();
        language.US = us;
        language.EG = eg;
        return label;
    }

    /// <summary>
    /// A button is only an object with a child Text named Label that shows its name, so Show lists
    /// it; Command presses it by calling its script's method.
    /// </summary>
    static GameObject Button(string name, Transform parent, bool active = true)
    {
        var button = Go(name, parent, active);
        Label("Label", button.transform, name);
        return button;
    }

    /// <summary>
    /// Builds the scene's single root, the GameController object, with its scripts, child parents
    /// for the environment, pops, notices and UI, its audio sources, its camera and the hidden
    /// status screens.
    /// </summary>
    static void MainScene(string server)
    {
        var root = Go("GameController", null);
        // Scripts find this object by its tag, as AddFriend and FriendInfo do with
        // FindGameObjectWithTag("GameController").
        root.tag = "GameController";
        var t = root.transform;
        var gc = root.AddComponent<GameController>();
        var playerData = root.AddComponent<PlayerData>();
        playerData.VipLevels = new float[] { 0, 1, 3, 5, 10, 20, 35, 50, 75, 100 };
        // The server address from the command line goes into Servers.Basic.
        root.AddComponent<Servers>().Basic = server;
        gc.upLevel = root.AddComponent<UpLevel>();
        root.AddComponent<AdsController>();
        gc.EnvP = Go("Env", t).transform;
        gc.PopsP = Go("Pops", t).transform;
        gc.NoticesP = Go("Notices", t).transform;
        gc.UIP = Go("UI", t).transform;
        gc.BackGroundMusic = Child<AudioSource>("BackGroundMusic", t);
        gc.Click = Child<AudioSource>("Click", t);
        gc.GCCamera = Child<Camera>("Camera", t);
        gc.GCCamera.tag = "MainCamera";
        // The status screens start inactive and stay out of view until a script activates them.
        gc.LoadingScreen = Go("LoadingScreen", t, false);
        Label("Text", gc.LoadingScreen.transform, "Loading...", "جار التحميل...");
        var spinner = Child<GIFAnimation>("Spinner", gc.LoadingScreen.transform);
        spinner.gameObject.AddComponent<Image>();
        // The spinner frames are blank sprites that carry only a name, which is what Show prints
        // for an Image.
        spinner.Sprites = new[] { 1, 2, 3 }.Select(i => new Sprite { name = "Sys/UI/Loading/" + i }).ToArray();
        gc.CheckInternetScreen = Go("CheckInternetScreen", t, false);
        Label("Text", gc.CheckInternetScreen.transform, "Check your internet connection", "تحقق من اتصالك بالإنترنت");
        gc.AlertOtherLoggedScreen = Go("AlertOtherLoggedScreen", t, false);
        Label("Text", gc.AlertOtherLoggedScreen.transform, "Your account was signed in on another device", "تم تسجيل الدخول إلى حسابك من جهاز آخر");
        gc.LoginRewardCharacterUI = Go("LoginRewardCharacter", t, false);
        Label("Title", gc.LoginRewardCharacterUI.transform, "Login reward", "مكافأة الدخول");
        gc.LoginRewardCharacterAvatar = Child<Image>("Avatar", gc.LoginRewardCharacterUI.transform);
        gc.LoginRewardCharacterNameText = Label("Name", gc.LoginRewardCharacterUI.transform);
        Button("Receipt", gc.LoginRewardCharacterUI.transform);
    }

    /// <summary>
    /// Registers, under each path the scripts load through Resources, a function that builds that
    /// object tree.
    /// </summary>
    static void Prefabs()
    {
        Resources.Add("OutGame/UI/Launcher", () =>
        {
            var launcher = Child<Launcher>("Launcher", null);
            Label("Title", launcher.transform, "Sign in", "تسجيل الدخول");
            launcher.Name = Child<InputField>("Name", launcher.transform);
            launcher.Password = Child<InputField>("Password", launcher.transform);
            Button("Login", launcher.transform);
            return launcher.gameObject;
        });
        Resources.Add("OutGame/UI/OutGame", OutGamePrefab);
        Resources.Add("OutGame/Env/Environment", () =>
        {
            var env = Child<OutGameEnvQuality>("Environment", null);
            env.tag = "OutGameEnv";
            env.camera = Child<Camera>("Camera", env.transform);
            env.HightLights = new[] { Go("HightLight", env.transform) };
            var all = Go("All", env.transform).transform;
            var players = Go("Players", all).transform;
            // Five player slots, p0 to p4, spaced 2 units apart along x: 0, 2, 4, 6, 8.
            for (int i = 0; i < 5; i++) Go("p" + i, players).transform.localPosition = new Vector3(i * 2, 0, 0);
            Go("Items", all);
            return env.gameObject;
        });
        Resources.Add("OutGame/UI/Party/PartyPrefabe", () =>
        {
            var info = Child<PartyInfo>("PartyPrefabe", null);
            var t = info.transform;
            info.canvas = Child<Canvas>("Canvas", t);
            info.NameText = Label("Name", t);
            info.Avatar = Child<Image>("Avatar", t);
            info.LeaderIcon = Child<Image>("LeaderIcon", t, false).gameObject;
            info.SetLeaderButton = Button("SetLeader", t, false);
            info.KickBottun = Button("Kick", t, false);
            Button("GetPlayerInfo", t);
            return info.gameObject;
        });
        // The foreach variable is new on each iteration, so each registered builder keeps its own
        // name.
        foreach (var name in new[] { "Notification", "UpLevelNotice" })
            Resources.Add("Sys/UI/Notices/" + name, () =>
            {
                var notice = Child<NoticeInfo>(name, null);
                notice.text = Rtl("Text", notice.transform);
                return notice.gameObject;
            });
        // Both invitation kinds share one layout; each lambda assigns the text and timer to the
        // fields of its own script type.
        Resources.Add("Sys/UI/Notices/PartyInvite", () => Invitation<PartyInviteInfo>("PartyInvite", (i, text, timer) => { i.txt = text; i.TimerTxt = timer; }));
        Resources.Add("Sys/UI/Notices/FriendRequest", () => Invitation<FriendRequestInfo>("FriendRequest", (i, text, timer) => { i.txt = text; i.TimerTxt = timer; }));
        foreach (var name in new[] { "RespawnTeleport", "RespawnSmoke" })
            Resources.Add("Characters/Effects/" + name, () => Child<DestroyObject>(name, null).gameObject);
        Resources.Add("InGame/InGame", InGamePrefab);
        Resources.Add("InGame/Env/Woods", () =>
        {
            var env = Child<InGameEnv>("Woods", null);
            env.playersPosition = Go("PlayersPosition", env.transform);
            // Twenty start positions, Position0 to Position19, placed 4 units apart along z: 0, 4,
            // up to 76.
            env.playerPositions = Enumerable.Range(0, 20).Select(i => Go("Position" + i, env.playersPosition.transform)).ToArray();
            for (int i = 0; i < env.playerPositions.Length; i++) env.playerPositions[i].transform.localPosition = new Vector3(0, 0, i * 4);
            env.players = Go("Players", env.transform);
            env.HightLights = new[] { Go("HightLight", env.transform) };
            env.map = Child<bl_MiniMap>("MiniMap", env.transform);
            return env.gameObject;
        });
        Resources.Add("InGame/Player/PlayerSounds", () =>
        {
            var sounds = Child<PlayerSounds>("PlayerSounds", null);
            sounds.tag = "PlayerSounds";
            sounds.Run = Child<AudioSource>("Run", sounds.transform, false);
            return sounds.gameObject;
        });
        Resources.Add("InGame/Player/DMG Text", () =>
        {
            var text = Child<Text>("DMG Text", null);
            text.gameObject.AddComponent<FadeInOut>();
            text.gameObject.AddComponent<DestroyObject>();
            return text.gameObject;
        });
        Resources.Add("InGame/Player/PlayerCanvas", () =>
        {
            var canvas = Child<PlayerCanvas>("PlayerCanvas", null);
            canvas.gameObject.AddComponent<Canvas>();
            canvas.Name = Label("Name", canvas.transform);
            return canvas.gameObject;
        });
        // Each character is an Animator object with a CharacterController, a trigger collider of
        // radius 1.5 and its own camera tagged MainCamera.
        foreach (var name in new[] { "GokuBlackRose", "YoRHa" })
            Resources.Add("Characters/" + name + "/" + name, () =>
            {
                var character = Child<Animator>(name, null).gameObject;
                character.AddComponent<CharacterController>();
                var reach = character.AddComponent<Collider>();
                reach.isTrigger = true;
                reach.radius = 1.5f;
                var camera = Child<Camera>("Camera", character.transform);
                camera.tag = "MainCamera";
                // The camera sits 3.45 units above and 3.45 behind the character, turned 25
                // degrees about x so it looks down at the character.
                camera.transform.localPosition = new Vector3(0, 3.45f, -3.45f);
                camera.transform.localRotation = Quaternion.Euler(25, 0, 0);
                return character;
            });
        SkillEffects();
    }

    /// <summary>An invitation notice: its text, its timer, Accept and Cancel.</summary>
    static GameObject Invitation<T>(string name, Action<T, Text, Text> wire) where T : Component
    {
        // The message uses Rtl because it may hold Arabic text; the timer only shows digits, so a
        // plain label is enough.
        var invitation = Child<T>(name, null);
        wire(invitation, Rtl("Text", invitation.transform), Label("Timer", invitation.transform));
        Button("Accept", invitation.transform);
        Button("Cancel", invitation.transform);
        return invitation.gameObject;
    }

    /// <summary>
    /// Builds the out-of-game UI: one root tagged OutGame that holds the lobby scripts, six windows
    /// and the player info panel, with each script's references wired to the objects it drives.
    /// </summary>
    static GameObject OutGamePrefab()
    {
        var root = Go("OutGame", null);
        root.tag = "OutGame";
        var t = root.transform;
        var outGame = root.AddComponent<OutGame>();
        var face = root.AddComponent<InterFace>();
        var info = root.AddComponent<PlayerInfo>();
        // Only one AddFriend and one PartyInvite are created; PlayerInfo and Friends share that
        // one AddFriend.
        info.addFriend = root.AddComponent<AddFriend>();
        info.partyInvite = root.AddComponent<PartyInvite>();

        var lobby = Go("Lobby", t).transform;
        var party = lobby.gameObject.AddComponent<Party>();
        var play = lobby.gameObject.AddComponent<Play>();
        var playButton = lobby.gameObject.AddComponent<PlayButton>();
        var friends = lobby.gameObject.AddComponent<Friends>();
        party.placeSwitch = lobby.gameObject.AddComponent<PlaceSwitch>();
        party.partyModeSwitch = lobby.gameObject.AddComponent<PartyModeSwitch>();
        party.saved = new string[4];
        party.P_objs = new Transform[4];
        // Play and PlayButton share the lobby's single Party, and PlayButton also holds the Play.
        play.party = playButton.party = party;
        playButton.play = play;
        friends.addFriend = info.addFriend;

        var interfaceWindow = Go("Interface", t).transform;
        face.Name = Label("Name", interfaceWindow);
        face.Gold = Label("Gold", interfaceWindow);
        face.Crystal = Label("Crystal", interfaceWindow);
        face.Power = Label("Power", interfaceWindow);
        face.Avatar = Child<Image>("Avatar", interfaceWindow);
        face.LvlFill = Child<Image>("LvlFill", interfaceWindow).gameObject;
        face.ChatUI = Child<Animator>("Chat", interfaceWindow).gameObject;
        face.ChatButton = Button("ChatButton", interfaceWindow);
        Label("StoreLabel", interfaceWindow, "Store", "المتجر");
        Label("FriendsLabel", interfaceWindow, "Friends", "الأصدقاء");
        party.CreateButton = Button("CreateParty", interfaceWindow);
        party.LeaveButton = Button("LeaveParty", interfaceWindow, false);
        party.NextPlaceButton = Button("NextPlace", interfaceWindow);
        party.BackPlaceButton = Button("BackPlace", interfaceWindow);
        party.placeSwitch.text = Rtl("Place", interfaceWindow);
        party.partyModeSwitch.text = Rtl("Mode", interfaceWindow);
        playButton.ButtonIcon = Child<Image>("PlayButton", interfaceWindow);
        play.WaitUI = Go("Wait", interfaceWindow, false);
        play.PlayersCountText = Label("PlayersCount", play.WaitUI.transform);

        var settingsWindow = Go("Settings", t, false).transform;
        var settings = settingsWindow.gameObject.AddComponent<GameSettings>();
        settings.gameSettings = Go("GameSettings", settingsWindow);
        settings.QualityValue = Child<UISliderExtended>("Quality", settings.gameSettings.transform);
        settings.VolumeSlider = Child<Slider>("Volume", settings.gameSettings.transform);
        settings.BackGroundMusic = Child<Toggle>("Music", settings.gameSettings.transform);
        settings.LanguangeIcon = Child<Image>("Flag", settings.gameSettings.transform);
        Label("LanguageLabel", settings.gameSettings.transform, "Language", "اللغة");
        settings.playerInfo = Go("PlayerInfo", settingsWindow, false);
        var reName = Child<ReName>("ReName", settings.playerInfo.transform);
        reName.Value = Child<InputField>("Value", reName.transform);
        var reEmail = Child<ReEmail>("ReEmail", settings.playerInfo.transform);
        reEmail.Value = Child<InputField>("Value", reEmail.transform);
        var rePassword = Child<RePassword>("RePassword", settings.playerInfo.transform);
        rePassword.Value = Child<InputField>("Value", rePassword.transform);

        var friendsWindow = Child<Animator>("Friends", t, false).transform;
        friends.AddFriendName = Child<InputField>("AddFriendName", friendsWindow);
        // The inactive Friend row under List, tagged Friend, is the template that Friends receives
        // as Prefabe; FriendInfo rows read friends.list and friends.saved.
        var template = Child<FriendInfo>("Friend", Go("List", friendsWindow).transform, false);
        template.tag = "Friend";
        template.friends = friends;
        template.NameText = Label("Name", template.transform);
        template.StateText = Label("State", template.transform);
        template.Avatar = Child<Image>("Avatar", template.transform);
        friends.Prefabe = template.gameObject;

        var store = outGame.store = Child<Store>("Store", t, false);
        var s = store.transform;
        store.NameText = Label("Name", s);
        store.Avatar = Child<Image>("Avatar", s);
        store.EquipButton = Button("Equip", s, false);
        store.EquipedButton = Button("Equipped", s, false);
        store.BuyUI = Button("Buy", s, false);
        store.PriceText = Label("Price", store.BuyUI.transform);
        store.SaleText = Label("Sale", store.BuyUI.transform);
        store.StateText = Label("State", store.BuyUI.transform);
        store.Icon = Child<Image>("Coin", store.BuyUI.transform);

        var characterInfo = outGame.characterInfo = Child<CharacterInfo>("Character Info", t, false);
        var c = characterInfo.transform;
        characterInfo.NameText = Label("Name", c);
        characterInfo.Avatar = Child<Image>("Avatar", c);
        characterInfo.LvlText = Label("Lvl", c);
        characterInfo.ATKText = Label("ATK", c);
        characterInfo.DEFText = Label("DEF", c);
        characterInfo.HPText = Label("HP", c);

        var purchaser = Child<Purchaser>("Coins Store", t, false);
        purchaser.gold = Go("Gold", purchaser.transform);
        purchaser.crystal = Go("Crystal", purchaser.transform, false);
        purchaser.gold10000Price = Label("gold10000", purchaser.gold.transform);
        purchaser.gold100000Price = Label("gold100000", purchaser.gold.transform);
        purchaser.crystal10000Price = Label("crystal10000", purchaser.crystal.transform);
        purchaser.crystal100000Price = Label("crystal100000", purchaser.crystal.transform);

        // The window order is interface, settings, friends, store, character info, coins store.
        outGame.Windows = new[] { interfaceWindow.gameObject, settingsWindow.gameObject, friendsWindow.gameObject, store.gameObject, characterInfo.gameObject, purchaser.gameObject };

        var ui = info.PlayerInfoUI = Child<Animator>("PlayerInfoUI", t, false).gameObject;
        var p = ui.transform;
        info.NameText = Label("Name", p);
        info.Avatar = Child<Image>("Avatar", p);
        info.VictoryText = Label("Victory", p);
        info.LossText = Label("Loss", p);
        info.KilledText = Label("Killed", p);
        info.PowerText = Label("Power", p);
        info.VIPIcon = Child<Image>("VIPIcon", p).gameObject;
        info.LevelFrame = Go("LevelFrame", p);
        info.LvlFill = Child<Image>("LvlFill", info.LevelFrame.transform).gameObject;
        info.ExpText = Label("Exp", info.LevelFrame.transform);
        info.VIPFrame = Go("VIPFrame", p);
        info.VIPFill = Child<Image>("VIPFill", info.VIPFrame.transform).gameObject;
        info.ChargeCountText = Label("ChargeCount", info.VIPFrame.transform);
        info.AddFriendButton = Button("AddFriend", p);
        info.InvitePartyButton = Button("InviteParty", p);
        // Three hidden state buttons, named Online, Offline and null.
        info.States = new[] { "Online", "Offline", "null" }.Select(state => Button(state, p, false)).ToArray();
        return root;
    }

    /// <summary>
    /// Builds the in-match UI: one root tagged InGame with the player HUD, the target panel, the
    /// game-over panel and a hidden party member row that InGameParty receives as Prefabe.
    /// </summary>
    static GameObject InGamePrefab()
    {
        var root = Go("InGame", null);
        root.tag = "InGame";
        var t = root.transform;
        root.AddComponent<InGame>();
        root.AddComponent<ServerData>();
        var ui = root.AddComponent<PlayerUI>();
        var party = root.AddComponent<InGameParty>();
        ui.joystick = Child<Joystick>("Joystick", t);
        ui.RespownButton = Button("Respawn", t);
        ui.Avatar = Child<Image>("Avatar", t);
        ui.Name = Label("Name", t);
        ui.Lvl = Label("Lvl", t);
        ui.HP = Label("HP", t);
        ui.EXP = Label("EXP", t);
        ui.HPCountText = Label("HPCount", t);
        ui.HPFill = Child<Image>("HPFill", t).gameObject;
        ui.EXPFill = Child<Image>("EXPFill", t).gameObject;
        ui.HPIcon = Child<Image>("PlusHP", t);
        ui.S0Icon = Child<Image>("S0", t);
        ui.S1Icon = Child<Image>("S1", t);
        ui.S2Icon = Child<Image>("S2", t);
        ui.S3Icon = Child<Image>("S3", t);
        ui.TargetUI = Go("Target", t, false);
        ui.TargetName = Label("Name", ui.TargetUI.transform);
        ui.TargetHP = Label("HP", ui.TargetUI.transform);
        ui.TargetAvatar = Child<Image>("Avatar", ui.TargetUI.transform);
        ui.TargetHPFill = Child<Image>("HPFill", ui.TargetUI.transform).gameObject;
        ui.GameOverUI = Go("GameOver", t, false);
        var g = ui.GameOverUI.transform;
        ui.RankText = Label("Rank", g);
        ui.KilledText = Label("Killed", g);
        ui.GoldText = Label("Gold", g);
        ui.CrystalText = Label("Crystal", g);
        ui.EXPText = Label("EXP", g);
        Button("Out", g);
        Button("Restart", g);
        var member = Child<InGamePartyInfo>("Member", Go("Party", t).transform, false);
        member.Name = Label("Name", member.transform);
        member.HPText = Label("HP", member.transform);
        member.Avatar = Child<Image>("Avatar", member.transform);
        member.HPFill = Child<Image>("HPFill", member.transform).gameObject;
        member.DeadIcon = Child<Image>("Dead", member.transform, false).gameObject;
        party.Prefabe = member.gameObject;
        return root;
    }

    /// <summary>The skill effects the character drivers load, each with the effect components it uses.</summary>
    static void SkillEffects()
    {
        // GetTarget already exists when each build action runs, because Effect adds it first.
        Effect("GokuBlackRose/Skills/Prefabes/S0", 4, e => e.GetComponent<GetTarget>().Smoth = true);
        Effect("GokuBlackRose/Skills/Prefabes/S1/S1", 5, e =>
        {
            var get = e.GetComponent<GetTarget>();
            get.RealisticEffect = true;
            get.Effect = Child<EffectSettings>("Effect", e.transform).gameObject;
            var flash = e.AddComponent<ActiveObj>();
            flash.obj = Go("Flash", e.transform, false);
        });
        Effect("GokuBlackRose/Skills/Prefabes/S2", 14, e =>
        {
            e.GetComponent<GetTarget>().immediately = true;
            var circuit = Child<ExplosionCircuit>("Circuit", e.transform);
            circuit.effect = true;
            circuit.Target = Go("Core", e.transform);
            circuit.Target.transform.localPosition = new Vector3(0, 1, 2);
        });
        Effect("GokuBlackRose/Skills/Prefabes/S3/S3", 8, e =>
        {
            e.GetComponent<GetTarget>().Nearby = true;
            e.AddComponent<Renderer>();
            var material = e.AddComponent<EffectMaterial>();
            material.Name = "Fire";
            material.shad = "Particles/Additive";
        });
        Effect("YoRHa/Skills/Prefabes/S0", 3, e =>
        {
            var quality = e.AddComponent<QualityObjects>();
            quality.HightLights = new[] { Go("HightLight", e.transform) };
        });
        Effect("YoRHa/Skills/Prefabes/S1", 3, e => e.GetComponent<GetTarget>().InHalf = true);
        Effect("YoRHa/Skills/Prefabes/S2", 7, e => { });
        Effect("YoRHa/Skills/Prefabes/S3/S3", 7, e => { });
    }

    /// <summary>
    /// Registers "Characters/" + path; the built object is named after the last path segment and
    /// carries Target, a DestroyObject whose Timer is time, and a GetTarget pointing at that
    /// Target.
    /// </summary>
    static void Effect(string path, float time, Action<GameObject> build)
    {
        Resources.Add("Characters/" + path, () =>
        {
            // For example, "GokuBlackRose/Skills/Prefabes/S1/S1" gives the name "S1".
            var effect = Child<Target>(path.Substring(path.LastIndexOf('/') + 1), null).gameObject;
            effect.AddComponent<DestroyObject>().Timer = time;
            effect.AddComponent<GetTarget>().target = effect.GetComponent<Target>();
            // build runs last, so it can read and change the components added above.
            build(effect);
            return effect;
        });
    }
}
