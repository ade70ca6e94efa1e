/*
 * Lets the player step through the list of play places and stores the chosen one in GC.Place. When
 * the player is in a party, each change is also posted to the server. FixedUpdate keeps Select in
 * step with selectNumber and draws the localized label.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PlaceSwitch : MonoBehaviour
{
    public string[] Options;
    public string Select;
    public Text text;
    public int selectNumber;
    public GameController GC;
    public bool IsOn = true;

    void Start()
    {
        GC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        // Options has exactly one entry, so the Next and Back guards never pass and selectNumber
        // stays 0.
        Options = new string[1];
        Options[0] = "Woods";
        Select = Options[0];
        GC.Place = Select;
    }

    void FixedUpdate()
    {
        // While IsOn is true, Select is re-read from Options every step, which overrides any value
        // set directly.
        if (IsOn)
        {
            Select = Options[selectNumber];
        }
        // Only "Woods" has a label; any other place leaves the text unchanged.
        if (Select == "Woods")
        {
            if (PlayerPrefs.GetString("Language") == "EG")
            {
                text.text = "الغابة";
            }
            else if (PlayerPrefs.GetString("Language") == "US")
            {
                text.text = "Woods";
            }
        }
    }

    /// <summary>
    /// Stops at the last option; updates GC.Place and, when in a party, sends the change.
    /// </summary>
    public void Next()
    {
        if (selectNumber < Options.Length - 1)
        {
            selectNumber++;
            Select = Options[selectNumber];
            GC.Place = Select;
            if (GC.playerData.Party != "null")
            {
                StartCoroutine(ChangePlace());
            }
        }
    }

    public void Back()
    {
        if (selectNumber > 0)
        {
            selectNumber--;
            Select = Options[selectNumber];
            GC.Place = Select;
            if (GC.playerData.Party != "null")
            {
                StartCoroutine(ChangePlace());
            }
        }
    }

    /// <summary>
    /// Posts the party ID and the new place; the reply is not read.
    /// </summary>
    IEnumerator ChangePlace()
    {
        WWWForm form = new WWWForm();
        form.AddField("serverPassword", "****");
        form.AddField("ID", GC.playerData.Party);
        form.AddField("Place", Select);
        WWW www = new WWW(GC.servers.server + "/games/JevoyOnline/game/OutGame/Party/ChangePlace.php", form);
        yield return www;
    }
}
