/*
 * Shows either the EG or the US string on the attached Text, based on the "Language" player
 * preference.
 */
using UnityEngine;
using UnityEngine.UI;

public class Language : MonoBehaviour
{
    private Text txt;
    
    public string EG;
    public string US;

    void Start ()
    {
        txt = GetComponent<Text>();
	}

    /// <summary>
    /// The preference is checked again on every physics step, so a language change shows without
    /// reloading. Any other value leaves the text as it is.
    /// </summary>
    void FixedUpdate()
    {
        if (PlayerPrefs.GetString("Language") == "EG")
        {
            txt.text = EG;
        }
        else if (PlayerPrefs.GetString("Language") == "US")
        {
            txt.text = US;
        }
    }
}
