// Stand-in for the touch joystick asset (not the asset): the host's typed commands set its
// Horizontal and Vertical, from -1 to 1.
using UnityEngine;

public class Joystick : MonoBehaviour
{
    public float Horizontal;
    public float Vertical;
}
