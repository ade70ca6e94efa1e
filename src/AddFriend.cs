using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AddFriend : MonoBehaviour
{
    public string PlayerName;
    private GameController GC;
    private Servers servers;
    void Start()
    {
        GC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        servers = GameObject.FindGameObjectWithTag("GameController").GetComponent<Servers>();
    }

    public void To_WWW()
    {
        // Sends a friend request from the signed-in player to PlayerName and turns the server's
        // reply into a notice. Start caches the GameController and Servers components from the
        // object tagged "GameController", so To_WWW only works after Start has run. To_WWW does
        // nothing for an empty name or the player's own name from PlayerData.Name. Otherwise it
        // starts WWW, which posts the request, maps the reply to a message in the stored language
        // and calls GC.Notices.
        if (PlayerName != string.Empty)
        {
            if (PlayerName != GC.GetComponent<PlayerData>().Name)
            {
                StartCoroutine(WWW());
            }
        }
    }

    IEnumerator WWW()
    {
        WWWForm form = new WWWForm();
        form.AddField("serverPassword", "****");
        form.AddField("Inviter", GC.GetComponent<PlayerData>().Name);
        form.AddField("Invited", PlayerName);
        WWW www = new WWW(servers.server + "/games/JevoyOnline/game/OutGame/Friends/Add.php", form);
        yield return www;
        // A reply counts as success when there is no transport error and the text is not the
        // server's error text; PlayerName is cleared only in that case.
        if (www.error == null && www.text != "error , try again")
        {
            PlayerName = string.Empty;
            // For EG, the four known replies become Arabic messages, and any other reply leaves
            // NoticeMessege unchanged, yet Notices still runs; for US, the reply is shown as it
            // came.
            if (PlayerPrefs.GetString("Language") == "EG")
            {
                if (www.text == "Friend request sent")
                {
                    GC.NoticeMessege = "تم إرسال طلب الصداقة";
                }
                else if (www.text == "Already invited")
                {
                    GC.NoticeMessege = "تمت الدعوة بالفعل";
                }
                else if (www.text == "Already friends")
                {
                    GC.NoticeMessege = "أنتما أصدقاء بالفعل";
                }
                else if (www.text == "Player Not Exists")
                {
                    GC.NoticeMessege = "اللاعب غير موجود";
                }
            }
            else if (PlayerPrefs.GetString("Language") == "US")
            {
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
        }
    }
}
