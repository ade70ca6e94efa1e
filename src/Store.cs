/*
 * Browses a character shop. Set loads the catalog from Sync.php into list, split on semicolons.
 * Next and Back step through list, each time replacing the model under outGame.ItemsP and running
 * Check to ask the server whether the player owns that character. Check then shows either the
 * equip buttons or the buy panel with price, sale, state and coin icon. Buy and Equip post to the
 * server and report the reply through GC.NoticeMessege.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Store : MonoBehaviour
{
    public string[] list;
    private int Price;
    private int Sale;
    public string Name;

    public Text NameText;
    public Text PriceText;
    public Text SaleText;
    public Text StateText;
    public Image Avatar;
    public Image Icon;
    public GameObject EquipButton;
    public GameObject EquipedButton;
    public GameObject BuyUI;

    /// <summary>
    /// -1 means nothing is selected, so the first Next lands on index 0.
    /// </summary>
    private int SelectNumber = -1;
    /// <summary>
    /// Seconds since the last accepted Buy. It grows in FixedUpdate, and Buy is allowed only after
    /// two seconds.
    /// </summary>
    private float BuyTimer;

    public GameController GC;
    public Servers servers;
    public PlayerData playerData;
    public OutGame outGame;

    void FixedUpdate()
    {
        BuyTimer += Time.deltaTime;
    }

    /// <summary>
    /// Looks up the shared components only on first use; it needs objects tagged GameController and
    /// OutGame. It then clears any shown model and resets the selection before syncing.
    /// </summary>
    public void Set()
    {
        if (GC == null)
        {
            GC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
            servers = GC.GetComponent<Servers>();
            playerData = GC.GetComponent<PlayerData>();
            outGame = GameObject.FindGameObjectWithTag("OutGame").GetComponent<OutGame>();
        }

        DestroyOld();
        SelectNumber = -1;
        StartCoroutine(Sync());
    }
    IEnumerator Sync()
    {
        WWWForm form = new WWWForm();
        form.AddField("serverPassword", "****");
        WWW www = new WWW(servers.server + "/games/JevoyOnline/game/OutGame/Store/Sync.php", form);
        yield return www;

        // list is replaced even when the reply is not catalog data. Only a reply containing data
        // is : goes on to show the first entry.
        list = www.text.Split(';');

        if (www.text.Contains("data is : "))
        {
            Next();
        }
    }

    public void Next()
    {
        GC.Click.Play();

        // The last piece of list is never selected. For example, with three pieces SelectNumber
        // stops at 1, as when a reply ending in a semicolon leaves an empty last piece.
        if (SelectNumber < list.Length - 2)
        {
            DestroyOld();
            SelectNumber++;
            InstantiateCharater();
            StartCoroutine(Check());
        }
    }
    public void Back()
    {
        GC.Click.Play();

        // Back stops at index 0.
        if (SelectNumber > 0)
        {
            DestroyOld();
            SelectNumber--;
            InstantiateCharater();
            StartCoroutine(Check());
        }
    }

    /// <summary>
    /// Loads both the avatar sprite and the model prefab from Characters/Name/Name. The copy goes
    /// under ItemsP without keeping its world position, root motion is turned off, and
    /// RotateCharacter and CharacterRespawnTeleport are added.
    /// </summary>
    void InstantiateCharater()
    {
        Name = GC.bring(list[SelectNumber], "Name:");
        NameText.text = Name;
        Avatar.sprite = Resources.Load<Sprite>("Characters/" + Name + "/" + Name);

        GameObject obj = Resources.Load<GameObject>("Characters/" + Name + "/" + Name);
        GameObject go = Instantiate(obj, obj.transform.position, obj.transform.rotation);
        go.transform.SetParent(outGame.ItemsP, false);
        go.GetComponent<Animator>().applyRootMotion = false;
        go.AddComponent<RotateCharacter>();
        go.AddComponent<CharacterRespawnTeleport>();

        Transform[] children = go.GetComponentsInChildren<Transform>();
        // Only the first child named Camera is removed; break ends the search.
        foreach (Transform child in children)
        {
            if (child.gameObject.name == "Camera")
            {
                Destroy(child.gameObject);
                break;
            }
        }
    }
    void DestroyOld()
    {
        // GetComponentsInChildren also returns ItemsP's own Transform, and the name check skips
        // any object called Items. Destroy takes effect at the end of the frame, so the old model
        // is gone only after the new one has been spawned.
        Transform[] children = outGame.ItemsP.GetComponentsInChildren<Transform>();
        foreach (Transform child in children)
        {
            if (child.gameObject.name != "Items")
            {
                Destroy(child.gameObject);
            }
        }
    }
    IEnumerator Check()
    {
        WWWForm form = new WWWForm();
        form.AddField("serverPassword", "****");
        form.AddField("ID", playerData.ID);
        form.AddField("Name", Name);

        WWW www = new WWW(servers.server + "/games/JevoyOnline/game/OutGame/Store/Check.php", form);
        yield return www;
        // Item not exist does not contain Item exist, so the two checks cannot both match. Any
        // other reply changes nothing.
        if (www.text.Contains("Item exist"))
        {
            BuyUI.SetActive(false);

            // For an owned character, the equipped state is shown when its name matches
            // playerData.PlayCharacter.
            if (playerData.PlayCharacter == Name)
            {
                EquipedButton.SetActive(true);
                EquipButton.SetActive(false);
            }
            else
            {
                EquipedButton.SetActive(false);
                EquipButton.SetActive(true);
            }
        }
        else if (www.text.Contains("Item not exist"))
        {
            EquipedButton.SetActive(false);
            EquipButton.SetActive(false);
            BuyUI.SetActive(true);

            // The shown price is Price minus Sale; for example, Price 500 and Sale 100 show 400
            // and -100. A missing or non-numeric field parses as 0.
            int.TryParse(GC.bring(list[SelectNumber], "Price:"), out Price);
            int.TryParse(GC.bring(list[SelectNumber], "Sale:"), out Sale);
            PriceText.text = Price - Sale + string.Empty;
            if (Sale > 0)
            {
                SaleText.text = "-" + Sale + string.Empty;
            }
            else
            {
                SaleText.text = string.Empty;
            }

            if (GC.bring(list[SelectNumber], "State:") == "NEW")
            {
                StateText.text = "NEW";
            }
            else { StateText.text = string.Empty; }

            Icon.sprite = Resources.Load<Sprite>("Sys/UI/Icons/Coins/" + GC.bring(list[SelectNumber], "Coin:"));
        }
    }
    public void Buy()
    {
        GC.Click.Play();

        // BuyTimer starts at 0, so the first Buy also needs two seconds of FixedUpdate time to
        // have passed.
        if (BuyTimer > 2.0f)
        {
            BuyTimer = 0.0f;
            StartCoroutine(BUY());
        }
    }
    IEnumerator BUY()
    {
        WWWForm form = new WWWForm();
        form.AddField("serverPassword", "****");
        form.AddField("ID", playerData.ID);
        form.AddField("Name", Name);

        WWW www = new WWW(servers.server + "/games/JevoyOnline/game/OutGame/Store/Buy.php", form);
        yield return www;

        // A successful purchase re-runs Check, so the panel switches to the equip buttons.
        if (www.text.Contains("Character was purchased"))
        {
            StartCoroutine(Check());
        }

        // EG translates three known replies and otherwise keeps the previous message; US shows the
        // raw reply.
        if (PlayerPrefs.GetString("Language") == "EG")
        {
            if (www.text == "Character was purchased")
            {
                GC.NoticeMessege = "تم شراء الشخصية";
            }
            else if (www.text == "Currency is not enough")
            {
                GC.NoticeMessege = "العملة لا تكفي";
            }
            else if (www.text == "error , try again")
            {
                GC.NoticeMessege = "حدث خطأ , حاول مجددا";
            }
        }
        else if (PlayerPrefs.GetString("Language") == "US")
        {
            GC.NoticeMessege = www.text; 
        }
        GC.Notices();
    }

    /// <summary>
    /// Unlike Buy, Equip plays no click and has no BuyTimer throttle.
    /// </summary>
    public void Equip()
    {
        StartCoroutine(EQUIP());
    }

    IEnumerator EQUIP()
    {
        WWWForm form = new WWWForm();
        form.AddField("serverPassword", "****");
        form.AddField("ID", playerData.ID);
        form.AddField("Name", Name);

        WWW www = new WWW(servers.server + "/games/JevoyOnline/game/OutGame/Store/Equip.php", form);
        yield return www;

        // The buttons change only when the reply contains Character Equipped.
        if (www.text.Contains("Character Equipped"))
        {
            EquipedButton.SetActive(true);
            EquipButton.SetActive(false);
        }

        if (PlayerPrefs.GetString("Language") == "EG")
        {
            if (www.text == "Character Equipped")
            {
                GC.NoticeMessege = "تم تجهيز الشخصية";
            }
            else if (www.text == "error , try again")
            {
                GC.NoticeMessege = "حدث خطأ , حاول مجددا";
            }
        }
        else if (PlayerPrefs.GetString("Language") == "US")
        {
            GC.NoticeMessege = www.text;
        }
        GC.Notices();
    }
}
