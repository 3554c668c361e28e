/*
 * Holds a scene's materials so their highlight color can be set together. On Awake, for scenes
 * loaded from bundles, each material's shader is found again by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneMaterialCollection : MonoBehaviour
{
    public string SceneName;
    public Color SceneBackgroundColor = new Color(0, 0, 0);
    public List<Material> Materials = new List<Material>();

    public void SetHighlightColor(Color highlightColor)
    {
        foreach (Material material in Materials)
        {
            material.SetColor("_HighlightColor", highlightColor);
        }   
    }

    private void Awake()
    {
        if (AssetLoader.LoadedFromUabSceneNames.Contains(SceneName))
        {
            foreach (Material material in Materials)
            {
                // Replaces each shader with the one Shader.Find returns for its own name.
                material.shader = Shader.Find(material.shader.name);
            }
        }
    }
}
