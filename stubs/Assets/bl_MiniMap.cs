// Stand-in for the minimap asset (not the asset): nothing is drawn.
using UnityEngine;

public class bl_MiniMap : MonoBehaviour
{
}
