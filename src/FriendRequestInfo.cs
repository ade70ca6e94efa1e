/*
 * A friend request notice. It shows who sent the request, counts down from 60 seconds and sends
 * Accept or Cancel to the server with the request's aid and the player's ID. Start caches the
 * GameController components and writes the message in the language stored in PlayerPrefs.
 * FixedUpdate lowers timer and raises clickTimer, and calls Cancel once timer reaches zero. Replay
 * posts the answer, shows the reply as a notice, asks Friends to resync its requests and destroys
 * this notice.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FriendRequestInfo : MonoBehaviour
{
    public string aid;
    public string Inviter;
    public string replay;
    public Text txt;
    public Text TimerTxt;
    private int TimerInt;
    private GameController GC;
    private Servers servers;
    public Friends friends;
    private float timer = 60;
    /// <summary>
    /// clickTimer starts at 5 so the first Accept or Cancel goes through; each answer resets it to
    /// 0, so later presses within 5 seconds do nothing.
    /// </summary>
    private float clickTimer = 5;
    void Start()
    {
        GC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        servers = GameObject.FindGameObjectWithTag("GameController").GetComponent<Servers>();
        if (PlayerPrefs.GetString("Language") == "EG")
        {
            txt.text = Inviter + " أرسل لك طلب صداقة ";
        }
        else if (PlayerPrefs.GetString("Language") == "US")
        {
            txt.text = Inviter + " sent you a friend request";
        }
    }

    void FixedUpdate()
    {
        timer -= Time.deltaTime;
        clickTimer += Time.deltaTime;
        // The cast drops the fraction, so 59.98 seconds left shows as 59.
        TimerInt = (int)timer;
        TimerTxt.text = TimerInt + string.Empty;
        // After expiry Cancel is attempted every step, but the click guard lets it through only
        // when 5 seconds have passed since the last answer.
        if (timer <= 0)
        {
            Cancel();
        }
    }

    public void Accept()
    {
        if (clickTimer >= 5)
        {
            clickTimer = 0;
            replay = "Accept";
            StartCoroutine(Replay());
        }
    }

    public void Cancel()
    {
        if (clickTimer >= 5)
        {
            clickTimer = 0;
            replay = "Cancel";
            StartCoroutine(Replay());
        }
    }

    IEnumerator Replay()
    {
        WWWForm form = new WWWForm();
        form.AddField("serverPassword", "****");
        form.AddField("Replay", replay);
        form.AddField("RequestID", aid);
        form.AddField("PlayerID", GC.GetComponent<PlayerData>().ID);
        WWW www = new WWW(servers.server + "/games/JevoyOnline/game/OutGame/Friends/Replay.php", form);
        yield return www;
        if (www.error == null && www.text != "error , try again")
        {
            if (PlayerPrefs.GetString("Language") == "EG")
            {
                // For EG, the two known replies become Arabic messages, and other replies leave
                // NoticeMessege unchanged; for US, the reply is shown as it came.
                if (www.text == "Friend added")
                {
                    GC.NoticeMessege = "تمت إضافة الصديق";
                }
                else if (www.text == "Invitation canceled")
                {
                    GC.NoticeMessege = "تم الإلغاء";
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
        // This runs after success and failure alike, so the notice is removed once the server has
        // answered.
        friends.syncRequests = true;
        Destroy(gameObject);
    }
}
