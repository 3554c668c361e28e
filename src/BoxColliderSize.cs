/*
 * On Start, sizes this object's BoxCollider to the assigned UISprite's or UITexture's width and
 * height plus border, with zero depth.
 */
using UnityEngine;

public class BoxColliderSize : MonoBehaviour
{

    public UISprite sprite;
    public UITexture texture;
    public Vector3 border;

    // Use this for initialization
    void Start()
    {
        BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
        // Exactly one of the two should be set, but this only logs; when both are set the
        // texture's size wins because it is applied last.
        if ((sprite && texture) || (!sprite && !texture))
        {
            DebugEx.LogError(string.Format("sprite is {0}, texture is {1}, but just only one is needed.", sprite,texture));
        }
        if (sprite)
        {
            boxCollider.size = new Vector3(sprite.width + border.x, sprite.height + border.y,0);
        }
        if (texture)
        {
            boxCollider.size = new Vector3(texture.width + border.x, texture.height + border.y,0);
        }
    }
}
