/*
 * Holds the run AudioSource whose GameObject Player.Move toggles.
 */
using UnityEngine;

public class PlayerSounds : MonoBehaviour
{
    public AudioSource Run;
}
