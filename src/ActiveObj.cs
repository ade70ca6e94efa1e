/*
 * Keeps the assigned object hidden until Timer seconds have built up since updates began, then
 * re-activates it every frame after that.
 */
using UnityEngine;

public class ActiveObj : MonoBehaviour
{
    public GameObject obj;

    private float timer;
    public float Timer = 1.0f;
    private bool done;

    void Start()
    {

    }

    void Update()
    {
        timer += Time.deltaTime;
        if (timer >= Timer)
        {
            obj.SetActive(true);
        }
        else
        {
            obj.SetActive(false);
        }
    }
}
