/*
 * On Start, it spawns the prefab at Effect's path at this object's position and rotation;
 * subclasses change only the path.
 */
using UnityEngine;

public class CharacterRespawnTeleport : MonoBehaviour
{
    protected virtual string Effect
    {
        get { return "Characters/Effects/RespawnTeleport"; }
    }

    protected void Start()
    {
        GameObject effect = Resources.Load<GameObject>(Effect);
        Instantiate(effect, transform.position, transform.rotation);
    }
}
