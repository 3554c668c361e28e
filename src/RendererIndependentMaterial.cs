/*
 * Gives each listed renderer its own copy of its shared material at Start, so later color changes
 * affect only these renderers.
 */
using UnityEngine;

public class RendererIndependentMaterial : MonoBehaviour
{
    public Renderer[] Renderers = new Renderer[1];

    public void SetMaterialColor(Color color)
    {
        foreach (Renderer renderer in Renderers)
        {
            renderer.material.color = color;
        }
    }

    public void SetMaterialPropertyColor(string propertyName, Color color)
    {
        foreach (Renderer renderer in Renderers)
        {
            renderer.material.SetColor(propertyName, color);
        }
    }

    void Start()
    {
        foreach (Renderer renderer in Renderers)
        {
            // The copy is made from sharedMaterial, so it starts from the asset's settings.
            Material newMaterial = new Material(renderer.sharedMaterial);
            renderer.material = newMaterial;
        }
    }
}
