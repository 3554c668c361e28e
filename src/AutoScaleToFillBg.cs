/*
 * On Start, scales this object's UITexture evenly in x and y so the image covers the screen. It
 * uses screen ratio over image ratio on wider screens and 1.5 over screen ratio on screens
 * narrower than 3:2; otherwise the scale goes back to 1.
 */
using UnityEngine;

public class AutoScaleToFillBg : MonoBehaviour
{
    void Start()
    {
        UITexture texture = this.gameObject.GetComponent<UITexture>();
        if(texture != null)
        {
            float screenRatio = (float)Screen.width / Screen.height;
            float imageRatio = (float)texture.width / texture.height;
            float minRatio = 1.5f;
            float ratioScale = 1.0f;
            if (screenRatio > imageRatio)
            {
                ratioScale = screenRatio / imageRatio;

            }
            else if(screenRatio < minRatio)
            {
                ratioScale = minRatio / screenRatio;

            }
            this.gameObject.transform.localScale = new Vector3(ratioScale, ratioScale, 1.0f);
        }
    }
}
