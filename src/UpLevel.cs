/*
 * Requests a level-up from the game server and reports the outcome through the GameController's
 * notice system. Start takes the GameController, Servers and PlayerData components from the object
 * tagged "GameController". A timer advanced each physics step limits requests to one per five
 * seconds. Players at level 255 or above get a final-level notice and no request is sent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class UpLevel : MonoBehaviour
{
    public GameController GC;
    public Servers servers;
    public PlayerData playerData;
    /// <summary>
    /// Seconds since the last request was sent; it starts at 0, so the first request needs five
    /// seconds after Start.
    /// </summary>
    float timer;

	// Use this for initialization
	void Start ()
    {
        GC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        servers = GameObject.FindGameObjectWithTag("GameController").GetComponent<Servers>();
        playerData = GameObject.FindGameObjectWithTag("GameController").GetComponent<PlayerData>();
    }

    void FixedUpdate ()
    {
        timer += Time.deltaTime;
    }

    public void To_WWW()
    {
        // A request is sent only below level 255. Calls made within five seconds of the last
        // request are silently ignored.
        if(playerData.Lvl<255)
        {
            if (timer > 5f)
            {
                timer = 0f;
                StartCoroutine(WWW());
            }
        }
        else
        {
            // If the language is neither EG nor US, the notice message is not changed before it is
            // shown.
            if (PlayerPrefs.GetString("Language") == "EG")
            {
                GC.NoticeMessege = "تهانينا أنت في المستوى النهائي";
            }
            else if(PlayerPrefs.GetString("Language")=="US")
            {
                GC.NoticeMessege = "Congratulations you are in the final level";
            }

            // Lowers the music and sets how long the notice stays before it is shown.
            GC.BackGroundMusic.volume = 0.25f;
            GC.DestroyNoticeTime = 8.5f;
            GC.UpLevelNotice();
        }
    }

    /// <summary>
    /// Posts the server password and player ID to the level-up endpoint and waits for the reply.
    /// </summary>
    IEnumerator WWW()
    {
        WWWForm form = new WWWForm();
        form.AddField("serverPassword", "****");
        form.AddField("ID", GC.GetComponent<PlayerData>().ID);
        WWW www = new WWW(servers.server + "/games/JevoyOnline/game/Sys/Player/UpLevel.php", form);
        yield return www;

        // A transport error shows a generic notice. Only an exact "Up Level" reply counts as
        // success, and any other reply does nothing.
        if (www.error != null)
        {
            if (PlayerPrefs.GetString("Language") == "EG")
            {
                GC.NoticeMessege = "حدث خطأ ما حاول مجددا";
            }
            else if(PlayerPrefs.GetString("Language")=="US")
            {
                GC.NoticeMessege = "An error occurred trying again";
            }

            GC.Notices();
        }
        else if (www.text == "Up Level")
        {
            if (www.text == "Up Level")
            {
                if (PlayerPrefs.GetString("Language") == "EG")
                {
                    if(www.text=="Up Level")
                    {
                        GC.NoticeMessege = "تم تطوير المستوى";
                    }
                }
                else if (PlayerPrefs.GetString("Language") == "US")
                {
                    GC.NoticeMessege = www.text;
                }
            }

            GC.BackGroundMusic.volume = 0.25f;
            GC.DestroyNoticeTime = 8.5f;
            GC.UpLevelNotice();

            // After a successful level-up, the player's name is restored from the "Name"
            // preference.
            GC.GetComponent<PlayerData>().Name = PlayerPrefs.GetString("Name");
        }
    }
}
