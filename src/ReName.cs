/*
 * Sends a new player name to ReName.php and reports the reply through GC.NoticeMessege and
 * GC.Notices(). On an exact Successfully Changed reply, the name is saved to PlayerPrefs and
 * copied into PlayerData. To_WWW sends only input longer than three characters.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ReName : MonoBehaviour
{
    public InputField Value;

    public GameController GC;
    public Servers servers;

    IEnumerator WWW()
    {
        WWWForm form = new WWWForm();
        form.AddField("serverPassword", "****");
        form.AddField("ID", GC.GetComponent<PlayerData>().ID);
        form.AddField("Value", Value.text);
        WWW www = new WWW(servers.server + "/games/JevoyOnline/game/OutGame/LoginSystem/Changes/ReName.php", form);
        yield return www;
        // A transport error gives a generic message in the chosen language, and the stored name is
        // left alone.
        if (www.error != null)
        {
            if (PlayerPrefs.GetString("Language") == "EG")
            {
                GC.NoticeMessege = "حدث خطأ ما حاول مجددا";
            }
            else if (PlayerPrefs.GetString("Language") == "US")
            {
                GC.NoticeMessege = "An error occurred trying again";
            }
            GC.Notices();
        }
        else
        {
            // The saved name changes only on the exact Successfully Changed reply, before any
            // message is chosen.
            if (www.text == "Successfully Changed")
            {
                PlayerPrefs.SetString("Name", Value.text);
            }
            // EG translates four known replies and otherwise keeps the previous message; US shows
            // the raw reply.
            if (PlayerPrefs.GetString("Language") == "EG")
            {
                if (www.text == "Successfully Changed")
                {
                    GC.NoticeMessege = "تم التغيير بنجاح";
                }
                else if (www.text == "Sorry currency is not enough")
                {
                    GC.NoticeMessege = "عذرا العملة ليست كافية";
                }
                else if (www.text == "Username Exists")
                {
                    GC.NoticeMessege = "الإسم موجود";
                }
                else if (www.text == "error , try again")
                {
                    GC.NoticeMessege = "خطأ , حاول مجددا";
                }
            }
            else if (PlayerPrefs.GetString("Language") == "US")
            {
                GC.NoticeMessege = www.text;
            }
            GC.Notices();
            // Runs after every server reply, copying the stored name into PlayerData, so on a
            // failure PlayerData keeps the previous name.
            GC.GetComponent<PlayerData>().Name = PlayerPrefs.GetString("Name");
        }
    }


    void Start()
    {
        GC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        servers = GameObject.FindGameObjectWithTag("GameController").GetComponent<Servers>();
    }

    public void To_WWW()
    {
        GC.Click.Play();

        // Names need at least four characters; shorter input only gets the fill-in message.
        if (Value.text.Length > 3)
        {
            StartCoroutine(WWW());
        }
        else
        {
            if (PlayerPrefs.GetString("Language") == "EG")
            {
                GC.NoticeMessege = "يرجى ملئ الحقول";
            }
            else if (PlayerPrefs.GetString("Language") == "US")
            {
                GC.NoticeMessege = "Please fill out the fields";
            }
            GC.Notices();
        }
    }
}
