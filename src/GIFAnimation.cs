/*
 * Steps a UI Image through Sprites like a looping GIF, one frame every Speed seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class GIFAnimation : MonoBehaviour
{
    public Sprite[] Sprites;
    public float Speed = 0.1F;

    private Image img;
    private float timer;
    private int sum;
    // Use this for initialization
    void Start()
    {
        img = GetComponent<Image>();
    }

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so frames advance with
    /// physics steps rather than rendered frames.
    /// </summary>
    void FixedUpdate()
    {
        timer += Time.deltaTime;
        if (timer >= Speed)
        {
            timer = 0;
            if (sum < Sprites.Length - 1)
            {
                sum += 1;
                img.sprite = Sprites[sum];
            }
            else
            {
                // Index -1 makes the next tick show Sprites[0]. This tick changes nothing, so the
                // last frame stays up for two intervals.
                sum = -1;
            }

        }
    }
}
