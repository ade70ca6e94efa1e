/*
 * On Start, loads the material called Name from the Resources effects folder, finds the shader
 * called shad, and puts both on this object's Renderer.
 */
using UnityEngine;

public class EffectMaterial : MonoBehaviour
{
    public string Name;
    public string shad;
    public Material material;
    public Shader shader;

    void Start()
    {
        material = Resources.Load<Material>("Materials/Effects/" + Name);
        shader = Shader.Find(shad);

        GetComponent<Renderer>().material = material;
        GetComponent<Renderer>().material.shader = shader;
    }
}
