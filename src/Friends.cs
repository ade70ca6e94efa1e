/*
 * Polls the server on a fixed-step timer for the player's friend list and incoming friend
 * requests, and passes typed names on to an AddFriend component. FixedUpdate starts Sync and
 * SyncRequests every three seconds. Sync splits the reply on ';' and, for each entry that differs
 * from the copy kept at the same index of saved, clones the Prefabe template under its own parent
 * and fills in its FriendInfo. SyncRequests shows one FriendRequest notice and switches its own
 * polling off by clearing syncRequests.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Friends : MonoBehaviour
{
    public string[] list;
    /// <summary>
    /// Holds the last entry seen at each index of the server list, so only a changed slot gets a
    /// new FriendInfo row and an unchanged list spawns nothing on later syncs.
    /// </summary>
    public string[] saved = new string[100];
    public GameObject Prefabe;

    public InputField AddFriendName; 

    private GameController GC;
    private Servers servers;
    private PlayerData playerData;
    public AddFriend addFriend;

    void Start()
    {
        GC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        servers = GameObject.FindGameObjectWithTag("GameController").GetComponent<Servers>();
        playerData = GameObject.FindGameObjectWithTag("GameController").GetComponent<PlayerData>();
    }

    #region Sync
    /// <summary>
    /// Both timers start at 3, so the first FixedUpdate already passes the threshold and both
    /// requests go out at once instead of after three seconds.
    /// </summary>
    private float syncTimer = 3;
    private float syncRequestsTimer = 3;
    public bool syncRequests = true; 
    void FixedUpdate()
    {
        syncTimer += Time.deltaTime;
        if (syncTimer > 3)
        {
            syncTimer = 0;
            StartCoroutine(Sync());
        }

        syncRequestsTimer += Time.deltaTime;
        if(syncRequestsTimer>3 && syncRequests)
        {
            syncRequestsTimer = 0;
            StartCoroutine(SyncRequests());
        }
    }
    IEnumerator Sync()
    {
        WWWForm form = new WWWForm();
        form.AddField("serverPassword", "****");
        form.AddField("ID", GC.GetComponent<PlayerData>().ID);

        WWW www = new WWW(servers.server + "/games/IxtenoOnline/game/OutGame/Friends/Sync.php", form);
        yield return www;

        list = www.text.Split(';');
        if (www.error == null && www.text.Contains("data is : "))
        {
            // Grows saved to fit a longer reply so saved[i] stays in range; a reply of 120 entries
            // against 100 slots resizes it to 120. It is not shrunk here.
            if (saved.Length < list.Length) System.Array.Resize(ref saved, list.Length);
            for (int i = 0; i <= list.Length - 1; i++)
            {
                if (saved[i] != list[i])
                {
                    saved[i] = list[i];
                    GameObject prefab_instant = Instantiate(Prefabe, Prefabe.transform.position, Prefabe.transform.rotation);
                    prefab_instant.transform.SetParent(Prefabe.transform.parent, false);
                    prefab_instant.SetActive(true);

                    prefab_instant.GetComponent<FriendInfo>().aid = GC.bring(saved[i], "aid:");
                    prefab_instant.GetComponent<FriendInfo>().ID = GC.bring(saved[i], "ID:");
                    prefab_instant.GetComponent<FriendInfo>().i = i;
                    prefab_instant.GetComponent<FriendInfo>().friends = this;
                    prefab_instant.tag = "Friend";
                }
            }
        }
    }
    #endregion

    #region ADDFRIEND
    public void ADDFRIEND()
    {
        // Blank input and the player's own name are rejected before anything reaches AddFriend.
        if (AddFriendName.text != string.Empty && AddFriendName.text != GC.GetComponent<PlayerData>().Name)
        {
            addFriend.PlayerName = AddFriendName.text;
            addFriend.To_WWW();
        }
    }
    #endregion

    #region SyncRequests
    IEnumerator SyncRequests()
    {
        WWWForm form = new WWWForm();
        form.AddField("serverPassword", "****");
        form.AddField("Name", GC.GetComponent<PlayerData>().Name);

        WWW www = new WWW(servers.server + "/games/IxtenoOnline/game/OutGame/Friends/Requests.php", form);
        yield return www;
        if (www.error == null && www.text.Contains("data is : "))
        {
            // Cleared before the notice is built, so FixedUpdate sends no more request polls until
            // syncRequests is set true again.
            syncRequests = false;

            GameObject prefab = Resources.Load<GameObject>("Sys/UI/Notices/FriendRequest");
            GameObject prefab_instant = Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
            prefab_instant.transform.SetParent(GC.NoticesP, false);

            prefab_instant.GetComponent<FriendRequestInfo>().aid = GC.bring(www.text, "aid:");
            prefab_instant.GetComponent<FriendRequestInfo>().Inviter = GC.bring(www.text, "Inviter:");
            prefab_instant.GetComponent<FriendRequestInfo>().friends = this;
        }
    }
    #endregion
}
