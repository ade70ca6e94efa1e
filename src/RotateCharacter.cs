/*
 * Turns the object about the world up axis while it is dragged, following horizontal mouse
 * movement.
 */
using UnityEngine;

public class RotateCharacter : MonoBehaviour
{
    float rotSpeed = 20f;

    void OnMouseDrag()
    {
        float rotX = Input.GetAxis("Mouse X") * rotSpeed * Mathf.Deg2Rad;
        transform.RotateAround(Vector3.up, -rotX);
    }
}
