/*
 * Sends a party invite to the player named in PlayerName. To_WWW runs only when the local player
 * is already in a party; otherwise it shows a notice asking them to create one first. It also
 * skips an empty name and the player's own name. The WWW coroutine posts the party ID, the
 * inviter's name and the invited name, then turns the server reply into a localized notice.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PartyInvite : MonoBehaviour
{
    public string PlayerName;
    private GameController GC;
    private Servers servers;
    void Start()
    {
        GC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        servers = GameObject.FindGameObjectWithTag("GameController").GetComponent<Servers>();
    }

    /// <summary>
    /// An empty PlayerName or the player's own name returns silently, with no request and no
    /// notice.
    /// </summary>
    public void To_WWW()
    {
        if (GC.GetComponent<PlayerData>().Party != "null")
        {
            if (PlayerName != string.Empty)
            {
                if (PlayerName != GC.GetComponent<PlayerData>().Name)
                {
                    StartCoroutine(WWW());
                }
            }
        }
        else
        {
            if (PlayerPrefs.GetString("Language") == "EG")
            {
                GC.NoticeMessege = "يرجى إنشاء فريق أولا";
            }
            else if (PlayerPrefs.GetString("Language") == "US")
            {
                GC.NoticeMessege = "Please create a party first";
            }
            GC.Notices();
        }
    }

    IEnumerator WWW()
    {
        WWWForm form = new WWWForm();
        form.AddField("serverPassword", "****");
        form.AddField("PartyID", GC.GetComponent<PlayerData>().Party);
        form.AddField("Inviter", GC.GetComponent<PlayerData>().Name);
        form.AddField("Invited", PlayerName);
        WWW www = new WWW(servers.server + "/games/JevoyOnline/game/OutGame/Party/Invite.php", form);
        yield return www;
        // The reply "error , try again" goes to the failure branch, the same as a transport error.
        if (www.error == null && www.text != "error , try again")
        {
            // Cleared after every accepted reply, so a second To_WWW call without a new name sends
            // nothing.
            PlayerName = string.Empty;
            // EG maps only the listed replies; any other reply leaves NoticeMessege as it was, and
            // "Party Full" is shown untranslated.
            if (PlayerPrefs.GetString("Language") == "EG")
            {
                if (www.text == "Player successfully invited")
                {
                    GC.NoticeMessege = "تمت دعوة اللاعب بنجاح";
                }
                else if (www.text == "Already invited")
                {
                    GC.NoticeMessege = "تمت الدعوة بالفعل";
                }
                else if (www.text == "Party Full")
                {
                    GC.NoticeMessege = "Party Full";
                }
                else if (www.text == "Player in party")
                {
                    GC.NoticeMessege = "اللاعب في فريق";
                }
                else if (www.text == "Player Not Exists")
                {
                    GC.NoticeMessege = "اللاعب غير موجود";
                }
                else if (www.text == "error , try again")
                {
                    GC.NoticeMessege = "حدث خطأ حاول مجددا";
                }
            }
            else if (PlayerPrefs.GetString("Language") == "US")
            {
                // US shows the server's reply text exactly as it came.
                GC.NoticeMessege = www.text;
            }
            GC.Notices();
        }
        else
        {
            if (PlayerPrefs.GetString("Language") == "EG")
            {
                GC.NoticeMessege = "حدث خطأ حاول مجددا";
            }
            else if (PlayerPrefs.GetString("Language") == "US")
            {
                GC.NoticeMessege = "error , try again";
            }
            GC.Notices();
            // The error and the raw reply are written to the log for debugging.
            print(www.error);
            print(www.text);
        }
    }
}
