/*
 * Builds the out-of-game scene and switches between its menu windows. Start loads the Environment
 * prefab under GC.EnvP and scans its descendants by name to fill the All, Players, Items and p0–p4
 * anchors that InterFace and Party parent their objects to, then hides GC.LoadingScreen. Each
 * button method plays GC.Click, activates the Windows entry whose name matches and deactivates the
 * rest. FriendsClick and StoreClick turn the Friends and Store buttons into toggles that fall back
 * to the Interface window, and INTERFACE resets both flags.
 */
using UnityEngine;
using System.Collections;

public class OutGame : MonoBehaviour
{
    public GameObject Environment;

    public Transform AllP, PlayersP, ItemsP, p0P, p1P, p2P, p3P, p4P;

    public GameController GC;
    public Servers servers;
    public PlayerData playerData;

    // Use this for initialization
    void Start()
    {
        GC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        servers = GameObject.FindGameObjectWithTag("GameController").GetComponent<Servers>();
        playerData = GameObject.FindGameObjectWithTag("GameController").GetComponent<PlayerData>();

        print("out game env");
        GameObject environment = Resources.Load<GameObject>("OutGame/Env/Environment");
        Environment = Instantiate(environment, environment.transform.position, environment.transform.rotation);
        Environment.transform.SetParent(GC.EnvP, false);

        // Without includeInactive this call returns only active objects. If a name repeats, the
        // last match in traversal order wins.
        Transform[] Envchilds = Environment.GetComponentsInChildren<Transform>();
        foreach (Transform Envchild in Envchilds)
        {
            if (Envchild.name == "All") AllP = Envchild;
            if (Envchild.name == "Players") PlayersP = Envchild;
            if (Envchild.name == "Items") ItemsP = Envchild;
            if (Envchild.name == "p0") p0P = Envchild;
            if (Envchild.name == "p1") p1P = Envchild;
            if (Envchild.name == "p2") p2P = Envchild;
            if (Envchild.name == "p3") p3P = Envchild;
            if (Envchild.name == "p4") p4P = Envchild;
        }
        GC.LoadingScreen.SetActive(false);
    }

    public GameObject[] Windows;

    int FriendsClick = 0;
    public void INTERFACE()
    {
        GC.Click.Play();
        // Resets both toggles, so the next Friends or Store press opens its window again instead
        // of closing it.
        FriendsClick = 0;
        StoreClick = 0;

        // Interface shows the player models, so the item display is hidden; STORE does the
        // reverse.
        ItemsP.gameObject.SetActive(false);
        PlayersP.gameObject.SetActive(true);
        for (int i = 0; i <= Windows.Length - 1; i++)
        {
            if (Windows[i].name == "Interface")
            {
                Windows[i].SetActive(true);
            }
            else
            {
                Windows[i].SetActive(false);
            }
        }
    }
    public void SETTINGS()
    {
        GC.Click.Play();
        for (int i = 0; i <= Windows.Length - 1; i++)
        {
            if (Windows[i].name == "Settings")
            {
                Windows[i].SetActive(true);
            }
            else
            {
                Windows[i].SetActive(false);
            }
        }
    }
    public void FRIENDS()
    {
        if (FriendsClick == 0)
        {
            GC.Click.Play();

            FriendsClick = 1;

            for (int i = 0; i <= Windows.Length - 1; i++)
            {
                // Friends opens next to Interface instead of replacing it.
                if (Windows[i].name == "Friends" || Windows[i].name == "Interface")
                {
                    Windows[i].SetActive(true);
                }
                else
                {
                    Windows[i].SetActive(false);
                }
            }
        }
        else
        {
            // A second press only plays End on the Friends window and leaves the switch back to
            // Interface to CloseFriends.
            for (int i = 0; i <= Windows.Length - 1; i++)
            {
                if (Windows[i].name == "Friends")
                {
                    Windows[i].GetComponent<Animator>().Play("End");
                }
            }
            StartCoroutine(CloseFriends());

        }
    }
    IEnumerator CloseFriends()
    {
        // Waits one second before switching to Interface. FriendsClick stays 1 during the wait, so
        // a press in that second plays End again and starts another CloseFriends.
        yield return new WaitForSeconds(1);
        FriendsClick = 0;
        INTERFACE();
    }
    public void PLAYERINFO()
    {
        GC.Click.Play();
        // Points PlayerInfo at the local player's own ID and passes the target name as the string
        // "null", the same marker PlayerData.Party uses for none.
        GetComponent<PlayerInfo>().TargetID = playerData.ID;
        GetComponent<PlayerInfo>().TargetName = "null";
        GetComponent<PlayerInfo>().Set();
    }

    int StoreClick = 0;
    public Store store;
    public void STORE()
    {
        // The store opens only outside a party; Party holds the string "null" when the player has
        // none.
        if (playerData.Party == "null")
        {
            if (StoreClick == 0)
            {
                StoreClick = 1;

                GC.Click.Play();

                ItemsP.gameObject.SetActive(true);
                PlayersP.gameObject.SetActive(false);
                for (int i = 0; i <= Windows.Length - 1; i++)
                {
                    if (Windows[i].name == "Store")
                    {
                        Windows[i].SetActive(true);
                    }
                    else
                    {
                        Windows[i].SetActive(false);
                    }
                }
                store.Set();
            }
            else
            {
                StoreClick = 0;
                INTERFACE();
            }
        }
        else
        {
            // Only EG and US set a message. For any other Language value, GC.Notices runs with
            // whatever NoticeMessege already held.
            if (PlayerPrefs.GetString("Language") == "EG")
            {
                GC.NoticeMessege = "يحب الخروج من الفريق أولا";
            }
            else if (PlayerPrefs.GetString("Language") == "US")
            {
                GC.NoticeMessege = "You must leave the party first";
            }
            GC.Notices();
        }
    }

    //Characterstore
    public CharacterInfo characterInfo;
    public void CHARACTERINFO()
    {
        GC.Click.Play();
        for (int i = 0; i <= Windows.Length - 1; i++)
        {
            if (Windows[i].name == "Character Info")
            {
                Windows[i].SetActive(true);
            }
            else
            {
                Windows[i].SetActive(false);
            }
        }
        characterInfo.Set();
    }
    public void COINSSTORE()
    {
        GC.Click.Play();
        for (int i = 0; i <= Windows.Length - 1; i++)
        {
            if (Windows[i].name == "Coins Store")
            {
                Windows[i].SetActive(true);
            }
            else
            {
                Windows[i].SetActive(false);
            }
        }
    }

    //*********************************Ads************************************
    public void ShowRewardAd()
    {
        GC.Click.Play();
        GC.GetComponent<AdsController>().RewardAds();
    }

}
