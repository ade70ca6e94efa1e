/*
 * Sends a new email address for the player to ReEmail.php and reports the reply through
 * GC.NoticeMessege and GC.Notices(). To_WWW is the entry point: it sends only input longer than
 * ten characters and otherwise shows a fill-in-the-fields message.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ReEmail : MonoBehaviour
{
    public InputField Value;

    public GameController GC;
    public Servers servers;

    /// <summary>
    /// Start must have run first so that GC and servers are set. The ID comes from the PlayerData
    /// on the GC object.
    /// </summary>
    IEnumerator WWW()
    {
        WWWForm form = new WWWForm();
        form.AddField("serverPassword", "****");
        form.AddField("ID", GC.GetComponent<PlayerData>().ID);
        form.AddField("Value", Value.text);
        WWW www = new WWW(servers.server + "/games/JevoyOnline/game/OutGame/LoginSystem/Changes/ReEmail.php", form);
        yield return www;
        // A transport error gives a generic message in the chosen language.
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
            // For EG, only the three known replies are translated; any other reply leaves the
            // previous NoticeMessege in place, yet Notices() is still called. With a language
            // other than US or EG, the message is not changed either.
            if (PlayerPrefs.GetString("Language") == "EG")
            {
                if (www.text == "Successfully Changed")
                {
                    GC.NoticeMessege = "تم التغيير بنجاح";
                }
                else if (www.text == "Email Exists")
                {
                    GC.NoticeMessege = "البريد الإلكتروني موجود";
                }
                else if (www.text == "error , try again")
                {
                    GC.NoticeMessege = "خطأ , حاول مجددا";
                }
            }
            else if (PlayerPrefs.GetString("Language") == "US")
            {
                // US shows the raw server text unchanged.
                GC.NoticeMessege = www.text;
            }
            GC.Notices();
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

        // Input must be longer than ten characters, so an 11-character address is the shortest one
        // sent.
        if (Value.text.Length > 10)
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
