/*
 * Fills a player profile panel from the server. Set runs GetData when TargetID or TargetName is
 * filled. GetData parses the reply to show name, level, wins, losses, kills, avatar, a computed
 * power score and a VIP tier. For the local player it shows the EXP and VIP progress bars and
 * hides the friend and invite buttons. For another player it shows those buttons and the player's
 * online state. Add_Friend and Invite_Party pass the last shown Name to the AddFriend and
 * PartyInvite components on this object.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using UnityEngine.UI;

public class PlayerInfo : MonoBehaviour
{
    public string Name;
    private string PlayCharacter;
    private string State;
    private int Lvl;
    private int CharacterLvl;
    private int Victory;
    private int Loss;
    private int Killed;
    private int Power;
    private int VIP;
    public Text NameText;
    public Text ExpText;
    public Text VictoryText;
    public Text LossText;
    public Text KilledText;
    public Text PowerText;
    public Text ChargeCountText;
    public Image Avatar;
    public GameObject LevelFrame;
    public GameObject LvlFill;
    public GameObject VIPFrame;
    public GameObject VIPFill;
    public GameObject PlayerInfoUI;
    public GameObject VIPIcon;
    public GameObject AddFriendButton;
    public GameObject InvitePartyButton;
    private float EXP;
    private float AllExp;
    private float ChargeCount;
    private GameController GC;
    private Servers servers;
    private PlayerData playerData;
    public AddFriend addFriend;
    public PartyInvite partyInvite;
    /// <summary>
    /// Each object's name is compared with the reported state, and the matching one is shown.
    /// </summary>
    public GameObject[] States = new GameObject[3];
    /// <summary>
    /// "null" means no target; GetData resets both to this after a successful load.
    /// </summary>
    public string TargetName = "null";
    public string TargetID = "null";
    void Start()
    {
        GC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        servers = GameObject.FindGameObjectWithTag("GameController").GetComponent<Servers>();
        playerData = GameObject.FindGameObjectWithTag("GameController").GetComponent<PlayerData>();
    }

    /// <summary>
    /// Does nothing when both targets are "null".
    /// </summary>
    public void Set()
    {
        if (TargetID != "null" || TargetName != "null")
        {
            StartCoroutine(GetData());
        }
    }

    IEnumerator GetData()
    {
        WWWForm form = new WWWForm();
        form.AddField("serverPassword", "****");
        form.AddField("Name", TargetName);
        form.AddField("ID", TargetID);
        WWW www = new WWW(servers.server + "/games/JevoyOnline/game/Sys/PlayerData.php", form);
        yield return www;
        // On a transport error or the "error , try again" reply nothing changes, and the targets
        // are kept.
        if (www.error == null)
        {
            if (www.text != "error , try again")
            {
                Name = GC.bring(www.text, "Name:");
                NameText.text = Name+ "[" + GC.bring(www.text, "Lvl:") +"]";
                // TryParse leaves CharacterLvl and Lvl at 0 when the text is not a number.
                int.TryParse(GC.bring(www.text, "CharacterLvl:"), out CharacterLvl);
                int.TryParse(GC.bring(www.text, "Lvl:"), out Lvl);
                // With the invariant culture, "12.5" is read with a dot on any device locale; text
                // that is not a number throws and stops the coroutine.
                EXP = float.Parse(GC.bring(www.text, "EXP:"), CultureInfo.InvariantCulture);
                // AllExp is the EXP needed for the next level, e.g. Lvl 10 uses LevelsExp[11]; at
                // 255 and above the level's own entry is used.
                if (Lvl < 255)
                {
                    AllExp = playerData.LevelsExp[Lvl + 1];
                }
                else
                {
                    AllExp = playerData.LevelsExp[Lvl];
                }
                PlayCharacter = GC.bring(www.text, "PlayCharacter:");
                Avatar.sprite = Resources.Load<Sprite>("Characters/" + PlayCharacter + "/" + PlayCharacter);
                int.TryParse(GC.bring(www.text, "Victory:"), out Victory);
                VictoryText.text = Victory + string.Empty;
                int.TryParse(GC.bring(www.text, "Loss:"), out Loss);
                LossText.text = Loss + string.Empty;
                int.TryParse(GC.bring(www.text, "Killed:"), out Killed);
                KilledText.text = Killed + string.Empty;
                ChargeCount = float.Parse(GC.bring(www.text, "ChargeCount:"), CultureInfo.InvariantCulture);
                // VIP is i-1 for the first i from 1 to 9 where ChargeCount < VipLevels[i], else 9;
                // with VipLevels[1]=10 and [2]=50, a ChargeCount of 30 gives VIP 1.
                if (ChargeCount < playerData.VipLevels[1])
                {
                    VIP = 0;
                }
                else if (ChargeCount < playerData.VipLevels[2])
                {
                    VIP = 1;
                }
                else if (ChargeCount < playerData.VipLevels[3])
                {
                    VIP = 2;
                }
                else if (ChargeCount < playerData.VipLevels[4])
                {
                    VIP = 3;
                }
                else if (ChargeCount < playerData.VipLevels[5])
                {
                    VIP = 4;
                }
                else if (ChargeCount < playerData.VipLevels[6])
                {
                    VIP = 5;
                }
                else if (ChargeCount < playerData.VipLevels[7])
                {
                    VIP = 6;
                }
                else if (ChargeCount < playerData.VipLevels[8])
                {
                    VIP = 7;
                }
                else if (ChargeCount < playerData.VipLevels[9])
                {
                    VIP = 8;
                }
                else if (ChargeCount >= playerData.VipLevels[9])
                {
                    VIP = 9;
                }
                if (VIP > 0)
                {
                    VIPIcon.SetActive(true);
                }
                else
                {
                    VIPIcon.SetActive(false);
                }
                // Lvl 5, Victory 3, Killed 4 and CharacterLvl 2 give 5+3+4+4 = 16.
                Power = Lvl + Victory + Killed + (CharacterLvl*CharacterLvl);
                PowerText.text = Power + string.Empty;
                // The own profile is detected by name, compared with the local PlayerData name.
                if (Name == playerData.Name)
                {
                    AddFriendButton.SetActive(false);
                    InvitePartyButton.SetActive(false);
                    LevelFrame.SetActive(true);
                    // The bar's X scale is the fraction earned, e.g. 300/1200 gives 0.25.
                    LvlFill.transform.localScale = new Vector3(EXP / AllExp, 1.0f, 1.0f);
                    ExpText.text = EXP + "/" + AllExp;
                    VIPFrame.SetActive(true);
                    // Tier 9 has no next threshold, so the bar is shown full with "Final"; lower
                    // tiers show progress toward VipLevels[VIP+1].
                    if (VIP != 9)
                    {
                        VIPFill.transform.localScale = new Vector3(ChargeCount / playerData.VipLevels[VIP+1], 1.0f, 1.0f);
                        ChargeCountText.text = ChargeCount + "/" + playerData.VipLevels[VIP+1];
                    }
                    else
                    {
                        VIPFill.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                        ChargeCountText.text = "Final";
                    }
                    for(int n = 0; n <= States.Length - 1; n++)
                    {
                        States[n].SetActive(false);
                    }
                }
                else
                {
                    AddFriendButton.SetActive(true);
                    InvitePartyButton.SetActive(true);
                    VIPFrame.SetActive(false);
                    LevelFrame.SetActive(false);
                    State = GC.bring(www.text, "State:");
                    // Any state containing "Online" becomes plain "Online" so it matches an object
                    // name; if no object matches, all of them stay hidden.
                    if (State.Contains("Online"))
                    {
                        State = "Online";
                    }
                    for (int n = 0; n <= States.Length - 1; n++)
                    {
                        if(States[n].name == State)
                        {
                            States[n].SetActive(true);
                        }
                        else
                        {
                            States[n].SetActive(false);
                        }
                    }
                }
                PlayerInfoUI.SetActive(true);
                // Both targets are reset, so the next Set needs a new target.
                TargetID = "null";
                TargetName = "null";
            }
        }
    }

    public void Add_Friend()
    {
        // Uses the Name of the last loaded profile.
        GetComponent<AddFriend>().PlayerName = Name;
        GetComponent<AddFriend>().To_WWW();
    }

    public void Invite_Party()
    {
        // Overwrites the public partyInvite field with the component on this object.
        partyInvite = GetComponent<PartyInvite>();
        partyInvite.PlayerName = Name;
        partyInvite.To_WWW();
    }

    public void Close()
    {
        GC.Click.Play();
        // Plays the "End" animation, and ClosePlayerInfo hides the panel one second later.
        PlayerInfoUI.GetComponent<Animator>().Play("End");
        StartCoroutine(ClosePlayerInfo());
    }

    IEnumerator ClosePlayerInfo()
    {
        yield return new WaitForSeconds(1);
        PlayerInfoUI.SetActive(false);
    }
}
