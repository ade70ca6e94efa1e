/*
 * Drives the matchmaking wait screen. Join sends a solo or party join request. While GC.SID is not
 * "null", the wait UI stays visible and Sync polls the server once per second. Sync shows the
 * player count, posts Playing.php once two or more players are present, and calls GC.InGameVoid
 * when the reported state is "Playing". Out and an app pause post a leave request.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Play : MonoBehaviour
{
    private float SyncTimer;
    private float JoinTimer;
    public GameObject WaitUI;
    public Text PlayersCountText;
    private int PlayersCount;
    public GameController GC;
    public Servers servers;
    public PlayerData playerData;
    public OutGame outGame;

    static UnityEngine.Random random = new UnityEngine.Random();
    public Party party;

    void Start()
    {
        GC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        servers = GC.GetComponent<Servers>();
        playerData = GC.GetComponent<PlayerData>();
        outGame = GameObject.FindGameObjectWithTag("OutGame").GetComponent<OutGame>();
    }

    void FixedUpdate()
    {
        JoinTimer += Time.deltaTime;
        SyncTimer += Time.deltaTime;
        // SyncTimer resets only while GC.SID is set; while idle it keeps growing, so the first
        // Sync fires on the first step after GC.SID is set.
        if (SyncTimer >= 1)
        {
            if (GC.SID != "null")
            {
                SyncTimer = 0;
                StartCoroutine(Sync());
            }
        }
        if (GC.SID != "null")
        {
            WaitUI.SetActive(true);
        }
        else
        {
            WaitUI.SetActive(false);

        }
    }

    /// <summary>
    /// Allows one join every two seconds, and only when GC.SID is "null".
    /// </summary>
    public void Join()
    {
        if (JoinTimer > 2)
        {
            if (GC.SID == "null")
            {
                JoinTimer = 0;
                StartCoroutine(JOIN());
            }
        }
    }

    IEnumerator JOIN()
    {
        if (playerData.Party == "null")
        {
            WWWForm form = new WWWForm();
            form.AddField("serverPassword", "****");
            form.AddField("ID", playerData.ID);
            // Random.Range with int bounds excludes the maximum, so the number is 0 to 99999998,
            // as in "s4821".
            form.AddField("RandomSID", "s" + Random.Range(0, 99999999));
            form.AddField("Place", GC.Place);
            WWW www = new WWW(servers.server + "/games/JevoyOnline/game/OutGame/Play/SoloJoin.php", form);
            yield return www;
        }
        else
        {
            WWWForm form = new WWWForm();
            form.AddField("serverPassword", "****");
            // Sends one field per list slot, named ID0, ID1 and so on, with "null" for empty
            // slots; unlike PartyInfo it includes the last index.
            for (int n = 0; n <= party.list.Length - 1; n++)
            {
                if (party.list[n] != string.Empty)
                {
                    form.AddField("ID" + n, GC.bring(party.list[n], "PlayerID:"));
                }
                else
                {
                    form.AddField("ID" + n, "null");
                }
            }
            form.AddField("RandomSID", "s" + Random.Range(0, 99999999));
            form.AddField("Place", GC.Place);
            form.AddField("Party", playerData.Party);
            WWW www = new WWW(servers.server + "/games/JevoyOnline/game/OutGame/Play/PartyJoin.php", form);
            yield return www;
            // Only a reply containing "The party is not ready" gives a notice; other replies are
            // ignored.
            if (www.text.Contains("The party is not ready"))
            {
                if (PlayerPrefs.GetString("Language") == "EG")
                {
                    GC.NoticeMessege = "الفريق غير مستعد";
                }
                else if (PlayerPrefs.GetString("Language") == "US")
                {
                    GC.NoticeMessege = "The party is not ready";
                }
                GC.Notices();
            }
        }
    }

    IEnumerator Sync()
    {
        WaitUI.SetActive(true);
        WWWForm form = new WWWForm();
        form.AddField("serverPassword", "****");
        form.AddField("ID", GC.SID);
        WWW www = new WWW(servers.server + "/games/JevoyOnline/game/OutGame/Play/Sync.php", form);
        yield return www;
        if (www.text.Contains("data is : "))
        {
            // If "Players:" does not parse, TryParse leaves PlayersCount at 0, which shows "0/20".
            int.TryParse(GC.bring(www.text, "Players:"), out PlayersCount);
            PlayersCountText.text = PlayersCount + "/20";
            // Posts Playing.php on every sync while two or more players are present; its reply is
            // not read.
            if (PlayersCount >= 2)
            {
                WWWForm form2 = new WWWForm();
                form2.AddField("serverPassword", "****");
                form2.AddField("SID", GC.SID);
                WWW www2 = new WWW(servers.server + "/games/JevoyOnline/game/OutGame/Play/Playing.php", form2);
                yield return www2;
            }
            // The state is read from the first Sync reply, not from Playing.php.
            if (GC.bring(www.text, "State:") == "Playing")
            {
                GC.InGameVoid();
            }
        }
    }

    public void Out()
    {
        StartCoroutine(OUT());
    }

    IEnumerator OUT()
    {
        WaitUI.SetActive(true);
        WWWForm form = new WWWForm();
        form.AddField("serverPassword", "****");
        form.AddField("SID", GC.SID);
        form.AddField("Name", playerData.Name);
        form.AddField("Party", playerData.Party);
        WWW www = new WWW(servers.server + "/games/JevoyOnline/game/OutGame/Play/Out.php", form);
        yield return www;
    }

    /// <summary>
    /// Leaving the app (pause true) posts Out; resuming does nothing.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            Out();
        }
        else
        {

        }
    }
}
