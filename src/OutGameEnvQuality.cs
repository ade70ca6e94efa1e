/*
 * Adds a public Camera reference to what QualityObjects holds.
 */
using UnityEngine;

public class OutGameEnvQuality : QualityObjects
{
    public Camera camera;
}
