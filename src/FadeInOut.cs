/*
 * Fades the attached Text to fully transparent over about one second, starting once at Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FadeInOut : MonoBehaviour
{
    void Start ()
    {
        StartCoroutine(FadeOutRoutine());
	}

    void Update()
    {

    }

    IEnumerator FadeOutRoutine()
    {
        Text text = GetComponent<Text>();
        Color originalColor = text.color;
        // t starts at 0.01 and stops once it reaches 1, so the loop runs for about one second of
        // frame time.
        for (float t = 0.01f; t < 1f; t += Time.deltaTime)
        {
            // Color.clear is transparent black, so the colour channels also move toward black as
            // the alpha falls.
            text.color = Color.Lerp(originalColor, Color.clear, Mathf.Min(1f, t / 1f));
            yield return null;
        }
    }
}
