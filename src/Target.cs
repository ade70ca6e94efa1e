/*
 * Holds the GameObject that GetTarget follows or aims at.
 */
using UnityEngine;

public class Target : MonoBehaviour{
    public GameObject target;
}
