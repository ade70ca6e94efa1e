/*
 * Shows the match mode "Solo" or "Party" as localized text; Start always sets Select to "Solo",
 * and FixedUpdate redraws the label each step from Select and the Language preference.
 */
using UnityEngine;
using UnityEngine.UI;

public class PartyModeSwitch : MonoBehaviour
{
    public string Select;
    public Text text;
    void Start()
    {
      Select = "Solo";
    }

    void FixedUpdate()
    {
        // Any other value of Select, or a language other than EG or US, leaves the text unchanged.
        if (Select == "Solo")
        {
            if (PlayerPrefs.GetString("Language") == "EG")
            {
                text.text = "فردي";
            }
            else if (PlayerPrefs.GetString("Language") == "US")
            {
                text.text = "Solo";
            }
        }else if (Select == "Party")
        {
            if (PlayerPrefs.GetString("Language") == "EG")
            {
                text.text = "فريق";
            }
            else if (PlayerPrefs.GetString("Language") == "US")
            {
                text.text = "Party";
            }
        }
    }
}
