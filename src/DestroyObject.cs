/*
 * Removes its own GameObject Timer seconds after Start by waiting once in a coroutine.
 */
using UnityEngine;
using System.Collections;

public class DestroyObject : MonoBehaviour
{
    public float Timer = 1.0f;

    void Start()
    {
        StartCoroutine(DestroyMe());
    }
    IEnumerator DestroyMe()
    {
        yield return new WaitForSeconds(Timer);
        Destroy(gameObject);
    }
}
