/*
 * Handles sign-in. On start it points the shared Servers component at its Basic address, and if
 * PlayerPrefs already holds a name it signs in without showing the form. Otherwise Login posts
 * both fields to the login script through the WWW coroutine. An answer of done saves the name and
 * hands control to GameController by setting its state and destroying this object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Launcher : MonoBehaviour
{
    public InputField Name;
    public InputField Password;

    private GameController GC;
    private Servers servers;

    void Start()
    {
        GC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        servers = GameObject.FindGameObjectWithTag("GameController").GetComponent<Servers>();
        // This must run before any request, because WWW builds its URL from servers.server.
        servers.server = servers.Basic;

        // A name saved by an earlier successful login skips the form, and the password is not
        // checked again.
        if (PlayerPrefs.GetString("Name").Length > 0)
        {
            SignedIn(PlayerPrefs.GetString("Name"));
        }
    }

    public void Login()
    {
        if (Name.text != string.Empty && Password.text != string.Empty)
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

    IEnumerator WWW()
    {
        WWWForm form = new WWWForm();
        form.AddField("serverPassword", "****");
        form.AddField("Name", Name.text);
        form.AddField("Password", Password.text);
        WWW www = new WWW(servers.server + "/games/JevoyOnline/game/OutGame/LoginSystem/Login.php", form);
        yield return www;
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
        else if (www.text == "done")
        {
            PlayerPrefs.SetString("Name", Name.text);
            SignedIn(Name.text);
        }
        else
        {
            // Under EG, only the Wrong password answer is translated; any other text leaves
            // NoticeMessege as it was. A language other than EG or US never sets it in any branch.
            if (PlayerPrefs.GetString("Language") == "EG")
            {
                if (www.text == "Wrong password")
                {
                    GC.NoticeMessege = "كلمة المرور خاطئة";
                }
            }
            else if (PlayerPrefs.GetString("Language") == "US")
            {
                GC.NoticeMessege = www.text;
            }
            GC.Notices();
        }
    }

    void SignedIn(string name)
    {
        GC.playerData.Name = name;
        GC.state = "Waiting";
        Destroy(gameObject);
    }
}
