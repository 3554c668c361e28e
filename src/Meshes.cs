/*
 * Manages the materials of a character model's body and weapon renderers and its optional extra
 * renderers. The first Awake caches the character shader for all instances, and every Awake hides
 * the extra renderers. The texture methods load one texture and put it, together with that shader,
 * on each renderer's material; applying an extra texture also shows the extras again. Outline
 * toggling puts a shared outline material in front of each material array and later restores
 * backed-up arrays. The highlight color is pushed into every material of both lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class Meshes : MonoBehaviour
{
    private const string _SHADER_NAME = "_LME/Diffuse Character";
    private const string _OUTLINE_SHADER_NAME = "_LME/Outline";

    public static readonly string[] MESH_NAMES = {"body", "body1", "body2", "weapon", "weapon1", "weapon2"};
    public static readonly string[] EXTRA_MESH_NAMES = {"extra1", "extra2", "extra3"};

    public string Name = null;
    public List<Renderer> Renderers = new List<Renderer>();
    public List<Renderer> ExtraRenderers = new List<Renderer>();

    /// <summary>
    /// Shared by all instances and filled by the first Awake; _ApplyTexture assigns whatever this
    /// holds.
    /// </summary>
    private static Shader _shader = null;

    /// <summary>
    /// Material arrays saved on the first outline call, one per renderer, and used to undo the
    /// outline.
    /// </summary>
    private List<Material[]> _originalMaterials;
    private List<Material[]> _originalExtraMaterials;

    public void ApplyDefaultTexture(string texturePath)
    {
        // The path is built as texturePath/Name_1_diff; for example "chars" and "hero" give
        // "chars/hero_1_diff".
        _ApplyTexture(texturePath + '/' + Name + "_1_diff", Renderers);
    }

    public void ApplyLevelTexture(string texturePathName)
    {
        _ApplyTexture(texturePathName, Renderers);
    }

    public void ApplyExtraTexture(string texturePathName)
    {
        _ApplyTexture(texturePathName, ExtraRenderers);

        foreach (Renderer renderer in ExtraRenderers)
        {
            renderer.gameObject.SetActive(true);
        }
    }

    public void _ApplyTexture(string texturePathName, List<Renderer> renderers)
    {
        // With no renderers, no texture is loaded at all.
        if (renderers.Count > 0)
        {
            Texture2D texture = AssetLoader.LoadTexture(texturePathName);

            foreach (Renderer renderer in renderers)
            {
                // Reading renderer.material gives a per-renderer material instance, so other
                // objects sharing the original material keep their texture.
                Material m = renderer.material;
                m.shader = _shader;
                m.mainTexture = texture;
            }
        }
    }

    public void SetOutlineEnabled(bool enabled, Color color)
    {
        // Uses a default outline width of 0.003.
        SetOutlineEnabled(enabled, color, 0.003f);
    }

    public void SetOutlineEnabled(bool enabled, Color color, float width)
    {
        // The null material is passed by ref through both calls. The first renderer that needs it
        // creates the outline material, and both lists then share it.
        Material material = null;
        _SetOutlineEnabled(Renderers, enabled, color, width, ref _originalMaterials, ref material);
        _SetOutlineEnabled(ExtraRenderers, enabled, color, width, ref _originalExtraMaterials, ref material);
    }

    /// <summary>
    /// The first call builds the backup of original material arrays, one entry per renderer.
    /// Disabling restores by index i, so the renderer lists must keep the same order and count
    /// between calls.
    /// </summary>
    private void _SetOutlineEnabled(List<Renderer> renderers, bool enabled, Color color, float width, ref List<Material[]> originalMaterials, ref Material newMaterial)
    {
        bool needBackup = false;
        if (originalMaterials == null)
        {
            originalMaterials = new List<Material[]>();
            needBackup = true;
        }

        for (int i = 0; i < renderers.Count; i++)
        {
            Renderer renderer = renderers[i];
            if (needBackup)
            {
                // Unity's renderer.materials returns a new array, so this backup keeps the
                // pre-outline materials after the array is replaced.
                originalMaterials.Add(renderer.materials);
            }

            // Renderers with no materials are skipped, both when enabling and when disabling.
            if (renderer.materials.Length > 0)
            {
                if (enabled)
                {
                    // add new material
                    Material[] newMaterials = new Material[renderer.materials.Length + 1];
                    // The outline material is created at most once per SetOutlineEnabled call,
                    // with that call's color and width.
                    if (newMaterial == null)
                    {
                        newMaterial = new Material(Shader.Find(_OUTLINE_SHADER_NAME));
                        newMaterial.SetColor("_OutlineColor", color);
                        newMaterial.SetFloat("_OutlineWidth", width);
                    }
                    // The outline goes to index 0 and the existing materials shift up by one; two
                    // materials [m0, m1] become [outline, m0, m1].
                    newMaterials[0] = newMaterial;
                    for (int j = 0; j < renderer.materials.Length; j++)
                    {
                        newMaterials[j + 1] = renderer.materials[j];
                    }
                    renderer.materials = newMaterials;
                }
                else
                {
                    // Restores the backed-up array at the same index as this renderer.
                    renderer.materials = originalMaterials[i];
                }
            }
        }
    }

    public void SetHighlightColor(Color highlightColor)
    {
        foreach (Renderer renderer in Renderers)
        {
            foreach (Material material in renderer.materials)
            {
                material.SetColor("_HighlightColor", highlightColor);
            }   
        }

        foreach (Renderer renderer in ExtraRenderers)
        {
            foreach (Material material in renderer.materials)
            {
                material.SetColor("_HighlightColor", highlightColor);
            }   
        }
    }

    public void SetHighlightColor(Color highlightColor, Color overlayHighlightColor)
    {
        // The colors are multiplied component by component; (1,0.5,1,1) times (0.5,1,1,1) gives
        // (0.5,0.5,1,1).
        SetHighlightColor(highlightColor * overlayHighlightColor);
    } 

    void Awake()
    {
        if (_shader == null)
        {
            _shader = Shader.Find(_SHADER_NAME);
        }

        // The extras start hidden, and ApplyExtraTexture activates them.
        foreach (Renderer renderer in ExtraRenderers)
        {
            renderer.gameObject.SetActive(false);
        }
    }
}
