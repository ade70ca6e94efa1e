/*
 * When the object starts, it turns every HightLights object on if the "Quality" preference equals
 * "Hight" and off otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class QualityObjects : MonoBehaviour {

    public GameObject[] HightLights;

    /// <summary>
    /// This runs only once, so a later change to the quality preference has no effect until the
    /// object starts again.
    /// </summary>
    void Start()
    {
        if(PlayerPrefs.GetString("Quality")=="Hight")
        {
            for (int i = 0; i <= HightLights.Length - 1; i++)
            {
                HightLights[i].SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i <= HightLights.Length - 1; i++)
            {
                HightLights[i].SetActive(false);
            }
        }
    }
}
