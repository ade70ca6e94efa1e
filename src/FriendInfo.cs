/*
 * One row in the friends list, filled from the server by player ID. Start caches the
 * GameController components and starts GetData, which posts ID. When the reply contains "data is :
 * ", GetData fills the name, state and avatar through GC.bring. Each FixedUpdate checks that entry
 * i of friends.list still contains "aid:<aid>,". If it does not, the row clears slot i of
 * friends.saved and destroys itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FriendInfo : MonoBehaviour
{
    public string aid;
    public string ID;
    public int i;
    public Friends friends;
    public Text NameText;
    public Text StateText;
    public Image Avatar;
    private string PlayCharacter;
    private GameController GC;
    private Servers servers;

    void Start()
    {
        GC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        servers = GameObject.FindGameObjectWithTag("GameController").GetComponent<Servers>();
        StartCoroutine(GetData());
    }

    void FixedUpdate()
    {
        if (i > friends.list.Length - 1 || !friends.list[i].Contains("aid:" + aid + ","))
        {
            friends.saved[i] = string.Empty;
            Destroy(gameObject);
        }
    }

    IEnumerator GetData()
    {
        WWWForm form = new WWWForm();
        form.AddField("serverPassword", "****");
        form.AddField("Name", "null");
        form.AddField("ID", ID);
        WWW www = new WWW(servers.server + "/games/JevoyOnline/game/Sys/PlayerData.php", form);
        yield return www;
        if (www.error == null && www.text.Contains("data is : "))
        {
            NameText.text = GC.bring(www.text, "Name:");
            StateText.text = GC.bring(www.text, "State:");
            // Any state text that contains Online is cut down to exactly "Online".
            if (StateText.text.Contains("Online"))
            {
                StateText.text = "Online";
            }
            PlayCharacter = GC.bring(www.text, "PlayCharacter:");
            Avatar.sprite = Resources.Load<Sprite>("Characters/" + PlayCharacter + "/" + PlayCharacter);
        }
    }

    /// <summary>
    /// Opens the player info panel for this friend by ID, with "null" as the name so the lookup
    /// goes by ID.
    /// </summary>
    public void GetPlayerInfo()
    {
        GC.Click.Play();
        PlayerInfo playerInfo = GameObject.FindGameObjectWithTag("OutGame").GetComponent<PlayerInfo>();
        playerInfo.TargetID = ID;
        playerInfo.TargetName = "null";
        playerInfo.Set();
    }
}
