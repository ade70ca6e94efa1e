/*
 * Destroys its notice object DestroyTime seconds after it appears, counting time in physics steps.
 * A clone named UpLevelNotice(Clone) first sets the GC.BackGroundMusic volume to 0.4.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoticeInfo : MonoBehaviour
{
    public Text text;

    public GameController GC;

    public float timer;
    public float DestroyTime = 1.5f;
    // Use this for initialization
    void Start()
    {
        GC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
    }
    void FixedUpdate()
    {
        timer += Time.deltaTime;
        if (timer >= DestroyTime)
        {
            if (gameObject.name == "UpLevelNotice(Clone)")
            {
                GC.BackGroundMusic.volume = 0.4f;
            }
            Destroy(gameObject);
        }
    }
}
