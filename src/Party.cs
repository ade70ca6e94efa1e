/*
 * Keeps the local party lobby in step with the server: membership, leader, place and each member's
 * state, plus invite polling while the player is not in a party. Start binds the member anchors
 * p1–p4 from OutGame and calls OUT. On every fixed step, FixedUpdate sets the buttons and the
 * place switch by leadership and blanks the caches when Party is "null". It then runs Sync every
 * two seconds while in a party and SyncRequests every two seconds while outside one. Sync
 * refreshes list, stores new members in saved and spawns one PartyPrefabe per new member into the
 * first free objs slot.
 */
using UnityEngine;
using System.Collections;

public class Party : MonoBehaviour
{
    public string[] list;

    public string[] saved;

    /// <summary>
    /// Anchors for up to four other members; a row stored at objs[o] is parented to P_objs[o].
    /// </summary>
    public Transform[] P_objs;

    public GameObject[] objs = new GameObject[4];

    public string Leader, NextLeader;
    public string Place,State;

    public bool FoundPlayer;
    public int SavedNumber;

    public GameController GC;
    public Servers servers;
    public PlayerData playerData;
    public PartyModeSwitch partyModeSwitch;
    public PlaceSwitch placeSwitch;
    public OutGame outGame;

    public GameObject LeaveButton, CreateButton,NextPlaceButton,BackPlaceButton;

    void Start()
    {
        GC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        servers = GC.GetComponent<Servers>();
        playerData = GC.GetComponent<PlayerData>();
        outGame = GameObject.FindGameObjectWithTag("OutGame").GetComponent<OutGame>();

        P_objs[0] = outGame.p1P;
        P_objs[1] = outGame.p2P;
        P_objs[2] = outGame.p3P;
        P_objs[3] = outGame.p4P;

        OUT();
    }
    /// <summary>
    /// Both timers start at 5, above the 2.5 s cooldown, so CREATE works on the first press. Out
    /// resets them to 0.
    /// </summary>
    float CreateTimer = 5, OutPartyTimer = 5;
    void FixedUpdate()
    {
        CreateTimer += Time.deltaTime;
        OutPartyTimer += Time.deltaTime;

        // Only a non-leader member gets a locked place switch: the switch is disabled, and both
        // the switch and GC.Place follow the leader's Place from the last Sync. Leaders and solo
        // players can change the place.
        if (playerData.Party != "null" && Leader == "NO")
        {
            NextPlaceButton.SetActive(false);
            BackPlaceButton.SetActive(false);
            placeSwitch.IsOn = false;
            placeSwitch.Select = Place;
            GC.Place = Place;
        }
        else
        {
            NextPlaceButton.SetActive(true);
            BackPlaceButton.SetActive(true);
            placeSwitch.IsOn = true;
        }

        if (playerData.Party == "null")
        {
            // While outside a party, both caches are blanked on every fixed step, so rejoining
            // starts with empty saved slots.
            for (int i = 0; i <= saved.Length - 1; i++)
            {
                saved[i] = string.Empty;
            }
            for (int i = 0; i <= list.Length - 1; i++)
            {
                list[i] = string.Empty;
            }
        }
        if (playerData.Party == "null")
        {
            CreateButton.SetActive(true);
            LeaveButton.SetActive(false);

            partyModeSwitch.Select = "Solo";
        }
        else
        {
            CreateButton.SetActive(false);
            LeaveButton.SetActive(true);

            partyModeSwitch.Select = "Party";
        }

        SyncTimer +=  Time.deltaTime ;
        if (SyncTimer > 2 && playerData.Party != "null")
        {
            SyncTimer = 0;
            StartCoroutine(Sync()); 
        }

        SyncRequestTimer += Time.deltaTime;
        if(SyncRequestTimer > 2 && playerData.Party == "null" && syncRequests)
        {
            SyncRequestTimer = 0;
            StartCoroutine(SyncRequests());
        }
    }
    public void CREATE()
    {
        // The 2.5 s cooldown and the Party check ignore presses that follow a Create within 2.5 s,
        // and presses made while already in a party.
        if (CreateTimer > 2.5f && playerData.Party == "null")
        {
            CreateTimer = 0;
            StartCoroutine(Create());
        }
    }
    IEnumerator Create()
    {
        WWWForm form = new WWWForm();
        form.AddField("serverPassword", "****");
        // The client picks the party ID itself, a random number from 0 to 99999998, since the
        // upper bound of the int overload is exclusive.
        form.AddField("ID", Random.Range(0, 99999999) + string.Empty);
        form.AddField("PlayerID", playerData.ID);
        form.AddField("Place", GC.Place);

        if (playerData.Party == "null")
        {
            WWW www = new WWW(servers.server + "/games/IxtenoOnline/game/OutGame/Party/Create.php", form);
            yield return www;
            if (www.text == "party created")
            {
                if (PlayerPrefs.GetString("Language") == "EG")
                {
                    GC.NoticeMessege = "تم إنشاء الفريق";
                }
                else if (PlayerPrefs.GetString("Language") == "US")
                {
                    GC.NoticeMessege = "party created";
                }
                GC.Notices();
            }
        }
    }

    public void OUT()
    {
        StartCoroutine(Out());
    }
    IEnumerator Out()
    {
        WWWForm form = new WWWForm();
        form.AddField("serverPassword", "****");
        form.AddField("ID", GC.RandomID());
        form.AddField("PlayerID", playerData.ID);

        // Picks the first entry whose PlayerID is not this player's as successor, skipping the
        // last piece after the final ';'. For list {"...PlayerID:me...", "...PlayerID:7...", ""}
        // NextLeader becomes 7; a one-piece list gives "null".
        if (list.Length > 1)
        {
            for (int i = 0; i <= list.Length - 2; i++)
            {
                if (GC.bring(list[i], "PlayerID:") != playerData.ID)
                {
                    NextLeader = GC.bring(list[i], "PlayerID:");
                    break;
                }
            }
        }
        else
        {
            NextLeader = "null";
        }

        // Only a leader hands over leadership; members always send "null".
        if (Leader == "YES")
        {
            form.AddField("NextLeader", NextLeader);
        }
        else
        {
            form.AddField("NextLeader", "null");
        }

        WWW www = new WWW(servers.server + "/games/IxtenoOnline/game/OutGame/Party/Out.php", form);
        yield return www;
        // Success is recognised by the exact reply text. Both cooldowns then restart, Place
        // becomes Dungeon, and the switch and GC.Place go back to the first option.
        if (www.text == "out from party")
        {
            CreateTimer = 0;
            OutPartyTimer = 0;

            Place = "Dungeon";
            placeSwitch.Select = placeSwitch.Options[0];
            GC.Place = placeSwitch.Select;
            if (PlayerPrefs.GetString("Language") == "EG")
            {
                GC.NoticeMessege = "خرج من الفريق";
            }
            else if (PlayerPrefs.GetString("Language") == "US")
            {
                GC.NoticeMessege = "out from party";
            }
            GC.Notices();
        }
    }

    #region Sync
    float SyncTimer = 1 ,SyncRequestTimer = 2;
    IEnumerator Sync()
    {
        WWWForm form = new WWWForm();
        form.AddField("serverPassword", "****");
        form.AddField("ID", playerData.Party);

        WWW www = new WWW(servers.server + "/games/IxtenoOnline/game/OutGame/Party/Sync.php", form);
        yield return www;

        // list is replaced even when the request failed. The loop below stops at Length - 2 to
        // skip the piece after the final ';'.
        list = www.text.Split(';');

        if (www.error == null && www.text.Contains("data is : "))
        {
            for (int i = 0; i <= list.Length - 2; i++)
            {
                // The entry with this player's ID sets this client's Leader and State, and the
                // entry flagged Leader YES sets the shared Place.
                if (GC.bring(list[i], "PlayerID:") == playerData.ID) { Leader = GC.bring(list[i], "Leader:"); State = GC.bring(list[i], "State:"); }

                if (GC.bring(list[i], "Leader:") == "YES") Place = GC.bring(list[i], "Place:"); 

                // A member already shown is found by searching the entry for "aid:<value>," built
                // from each stored record. The trailing comma keeps aid 1 from matching an entry
                // with aid 12.
                FoundPlayer = false;
                for (int n = 0; n <= saved.Length - 1; n++)
                {
                    if (saved[n] != string.Empty && list[i].Contains("aid:" + GC.bring(saved[n], "aid:") + ","))
                    {
                        FoundPlayer = true;
                    }
                }
                if (FoundPlayer == true)
                {
                    continue;
                }

                // A new member other than this player fills the first empty saved slot and then
                // gets a row in the first null objs slot. With objs[0] already filled, for
                // example, the next new member lands under P_objs[1].
                for (int n = 0; n <= saved.Length - 1; n++)
                {
                    if (saved[n] == string.Empty && GC.bring(list[i], "PlayerID:") != playerData.ID)
                    {
                        saved[n] = list[i] ;

                        for (int o = 0; o <= objs.Length - 1; o++)
                        {
                            if (objs[o] == null)
                            {
                                GameObject prefab = Resources.Load<GameObject>("OutGame/UI/Party/PartyPrefabe");
                                objs[o] = Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
                                objs[o].transform.SetParent(P_objs[o], false);
                                objs[o].GetComponent<PartyInfo>().saved = saved[n];
                                objs[o].GetComponent<PartyInfo>().aid = GC.bring(list[i], "aid:");
                                objs[o].GetComponent<PartyInfo>().ID = GC.bring(list[i], "ID:");
                                objs[o].GetComponent<PartyInfo>().PlayerID = GC.bring(list[i], "PlayerID:");
                                objs[o].GetComponent<PartyInfo>().Leader = GC.bring(list[i], "Leader:");
                                objs[o].GetComponent<PartyInfo>().State = GC.bring(list[i], "State:");
                                objs[o].GetComponent<PartyInfo>().party = this;
                                objs[o].GetComponent<PartyInfo>().obj_e = o;
                                break;
                            }
                        }
                        break;
                    }
                }
            }
        }
    }
    public bool syncRequests = true;
    IEnumerator SyncRequests()
    {
        WWWForm form = new WWWForm();
        form.AddField("serverPassword", "****");
        form.AddField("Name", GC.GetComponent<PlayerData>().Name);

        WWW www = new WWW(servers.server + "/games/IxtenoOnline/game/OutGame/Party/Requests.php", form);
        yield return www;
        if (www.error == null && www.text.Contains("data is : "))
        {
            // Polling stops at the first invite and stays off until syncRequests is set true
            // again, so only one PartyInvite notice is created per invite cycle.
            syncRequests = false;

            GameObject prefab = Resources.Load<GameObject>("Sys/UI/Notices/PartyInvite");
            GameObject prefab_instant = Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
            prefab_instant.transform.SetParent(GC.NoticesP, false);

            prefab_instant.GetComponent<PartyInviteInfo>().RequestID = GC.bring(www.text, "aid:");
            prefab_instant.GetComponent<PartyInviteInfo>().PartyID = GC.bring(www.text, "PartyID:");
            prefab_instant.GetComponent<PartyInviteInfo>().Inviter = GC.bring(www.text, "Inviter:");
            prefab_instant.GetComponent<PartyInviteInfo>().party = this;
        }
    }
    #endregion
}
