/*
 * Shows one party member as a row with a name label, an avatar, a 3D character model and
 * leader/kick buttons, keyed by the member's aid. Start points the canvas at the out-of-game
 * camera and runs GetData, which fetches the member's name and character from the server and
 * builds the model under this row. Each physics step, FixedUpdate re-reads State and Leader from
 * the shared party.list strings, picks which buttons to show, then calls DestroyVoid. Once the aid
 * is gone from party.list, the row adds a smoke effect, waits two seconds, clears its entries in
 * party.saved and party.objs[obj_e], posts a notice and destroys itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PartyInfo : MonoBehaviour
{
    public string saved;
    public string aid;
    public string ID;
    public string PlayerID;
    public string State;
    private string Name;
    private string PlayCharacter;
    public Text NameText;
    public Image Avatar;
    public GameObject LeaderIcon;
    public GameObject SetLeaderButton;
    public GameObject KickBottun;
    /// <summary>
    /// Only the exact text "YES" counts as leader, so this default and any other reply mean "not
    /// leader" until FixedUpdate finds a matching list entry.
    /// </summary>
    public string Leader = "NO";
    private bool Deleted;
    /// <summary>
    /// Index of this row's slot in party.objs, which WiatForDestroy sets to null when the member
    /// leaves.
    /// </summary>
    public int obj_e;
    public Canvas canvas;
    private GameObject PlayCharacterObj;
    public Party party;
    /// <summary>
    /// Set after the smoke component is added, so the exit effect is added to the model at most
    /// once.
    /// </summary>
    private bool InstDestroyEffect;

    void Start()
    {
        // Needs an object tagged "OutGameEnv" that carries OutGameEnvQuality, and uses its camera
        // as this canvas's world camera.
        canvas.worldCamera = GameObject.FindGameObjectWithTag("OutGameEnv").GetComponent<OutGameEnvQuality>().camera;
        StartCoroutine(GetData());
    }

    void FixedUpdate()
    {
        // Visits indexes 0 to Length-2, so the last entry of party.list is never checked; with
        // Length 5 that is 0..3. If several entries match, the last match sets the values.
        for (int n = 0; n <= party.list.Length - 2; n++)
        {
            // The trailing comma keeps aid "1" from matching an entry that holds "aid:12,".
            if (party.list[n].Contains("aid:" + aid + ","))
            {
                State = party.GC.bring(party.list[n], "State:");
                Leader = party.GC.bring(party.list[n], "Leader:");
            }
        }
        // Name stays null until GetData succeeds, so until then the label shows only "[State]".
        NameText.text = Name + "[" + State + "]";
        // A leader row shows only the crown icon; other rows show set-leader and kick only when
        // the local player (party.Leader) is the leader; otherwise all three are hidden.
        if (Leader == "YES")
        {
            LeaderIcon.SetActive(true);
            SetLeaderButton.SetActive(false);
            KickBottun.SetActive(false);
        }
        else
        {
            if (party.Leader == "YES")
            {
                LeaderIcon.SetActive(false);
                SetLeaderButton.SetActive(true);
                KickBottun.SetActive(true);
            }
            else
            {
                LeaderIcon.SetActive(false);
                SetLeaderButton.SetActive(false);
                KickBottun.SetActive(false);
            }
        }
        DestroyVoid();
    }

    /// <summary>
    /// Posts PlayerID with Name "null". On a transport error or the "error , try again" reply it
    /// waits one second and starts itself again, so it retries with no limit until it succeeds.
    /// </summary>
    IEnumerator GetData()
    {
        WWWForm form = new WWWForm();
        form.AddField("serverPassword", "****");
        form.AddField("Name", "null");
        form.AddField("ID", PlayerID);
        WWW www = new WWW(party.servers.server + "/games/JevoyOnline/game/Sys/PlayerData.php", form);
        yield return www;
        if (www.error == null && www.text != "error , try again")
        {
            Name = party.GC.bring(www.text, "Name:");
            PlayCharacter = party.GC.bring(www.text, "PlayCharacter:");
            // The sprite and the prefab share one Resources path; PlayCharacter "Knight" loads
            // "Characters/Knight/Knight".
            Avatar.sprite = Resources.Load<Sprite>("Characters/" + PlayCharacter + "/" + PlayCharacter);
            GameObject character = Resources.Load<GameObject>("Characters/" + PlayCharacter + "/" + PlayCharacter);
            PlayCharacterObj = Instantiate(character, character.transform.position, character.transform.rotation);
            Transform[] allChildrenTransforms = PlayCharacterObj.GetComponentsInChildren<Transform>();
            foreach (Transform children in allChildrenTransforms)
            {
                // Only the first child named "Camera" is destroyed; the break stops the search
                // there.
                if (children.gameObject.name == "Camera")
                {
                    Destroy(children.gameObject);
                    break;
                }
            }
            PlayCharacterObj.GetComponent<Animator>().applyRootMotion = false;
            PlayCharacterObj.AddComponent<CharacterRespawnTeleport>();
            // worldPositionStays false keeps the prefab's local position and rotation, so the
            // model is placed relative to this row.
            PlayCharacterObj.transform.SetParent(transform, false);
            PlayCharacterObj.AddComponent<RotateCharacter>();
        }
        else
        {
            yield return new WaitForSeconds(1f);
            StartCoroutine(GetData());
        }
    }

    public void Kick()
    {
        StartCoroutine(KICK());
    }

    /// <summary>
    /// Sends NextLeader "null". A notice appears only when the reply is exactly "out from party";
    /// any other reply is ignored. For a language other than EG or US, Notices still runs with the
    /// previous message.
    /// </summary>
    IEnumerator KICK()
    {
        WWWForm form = new WWWForm();
        form.AddField("serverPassword", "****");
        form.AddField("ID", ID);
        form.AddField("PlayerID", PlayerID);
        form.AddField("NextLeader", "null");
		WWW www = new WWW(party.servers.server + "/games/JevoyOnline/game/OutGame/Party/Out.php", form);
		yield return www;
        if (www.text == "out from party")
        {
            if(PlayerPrefs.GetString("Language") == "EG")
            {
                party.GC.NoticeMessege = "تم طرد اللاعب";
            }
            else if (PlayerPrefs.GetString("Language") == "US")
            {
                party.GC.NoticeMessege = "The player was kicked";
            }
            party.GC.Notices();
        }
    }

    public void SetLeader()
    {
        StartCoroutine(SETLEADER());
    }

    /// <summary>
    /// Sends the local player's ID as MyID along with this member's row ID and PlayerID; it
    /// notifies only on the exact reply "The leader was changed".
    /// </summary>
    IEnumerator SETLEADER()
    {
        WWWForm form = new WWWForm();
        form.AddField("serverPassword", "****");
        form.AddField("ID", ID);
        form.AddField("PlayerID", PlayerID);
        form.AddField("MyID", party.playerData.ID);
        WWW www = new WWW(party.servers.server + "/games/JevoyOnline/game/OutGame/Party/SetLeader.php", form);
        yield return www;
        if (www.text == "The leader was changed")
        {
            if (PlayerPrefs.GetString("Language") == "EG")
            {
                party.GC.NoticeMessege = "تم تغيير القائد";
            }
            else if (PlayerPrefs.GetString("Language") == "US")
            {
                party.GC.NoticeMessege = "The leader was changed";
            }
            party.GC.Notices();
        }
    }

    /// <summary>
    /// TargetName "null" makes PlayerInfo look the player up by ID only; its Set fetches data only
    /// when one target is not "null".
    /// </summary>
    public void GetPlayerInfo()
    {
        party.GC.Click.Play();
        party.outGame.GetComponent<PlayerInfo>().TargetID = PlayerID;
        party.outGame.GetComponent<PlayerInfo>().TargetName = "null";
        party.outGame.GetComponent<PlayerInfo>().Set();
    }

    /// <summary>
    /// Deleted becomes true only when no checked entry holds this aid. If party.list has fewer than
    /// two entries the loop never runs, and Deleted keeps its last value.
    /// </summary>
    void DestroyVoid()
    {
        for (int i = 0; i <= party.list.Length - 2; i++)
        {
            if (party.list[i].Contains("aid:" + aid + ","))
            {
                Deleted = false;
                break;
            }
            else
            {
                Deleted = true;
            }
        }
        if (Deleted)
        {
            // The smoke is added only once, and only if the model was built.
            if (!InstDestroyEffect && PlayCharacterObj != null)
            {
                PlayCharacterObj.AddComponent<CharacterRespawnSmoke>();
                InstDestroyEffect = true;
            }
            StartCoroutine(WiatForDestroy());
        }
    }
    /// <summary>
    /// After two seconds, clears every party.saved entry equal to saved and empties this row's
    /// party.objs slot before showing the exit notice.
    /// </summary>
    IEnumerator WiatForDestroy()
    {
        yield return new WaitForSeconds(2);
        for (int n = 0; n <= party.saved.Length - 1; n++)
        {
            if (party.saved[n] == saved)
            {
                party.saved[n] = string.Empty;
            }
        }
        party.objs[obj_e] = null;
        print(Name + " Out of party");
        if (party.playerData.Party != "null")//لعرضه لكل واحد في الفريق
        {
            if (PlayerPrefs.GetString("Language") == "EG")
            {
                party.GC.NoticeMessege = Name + " خرج من الفريق";
            }
            else if (PlayerPrefs.GetString("Language") == "US")
            {
                party.GC.NoticeMessege = Name + " Out of party";
            }
            party.GC.Notices();
        }
        Destroy(gameObject);
    }
}
