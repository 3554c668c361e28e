// Stand-in for NGUI's widgets: UIWidget and the UISprite, UITexture and UILabel kinds, holding
// what is set on them (no drawing).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    public int width { get; set; } = 100;
    public int height { get; set; } = 100;

    public float alpha
    {
        get { return color.a; }
        set
        {
            Color c = color;
            c.a = value;
            color = c;
        }
    }
}

public class UISprite : UIWidget
{
}

public class UITexture : UIWidget
{
    public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
}

public class UILabel : UIWidget
{
    public string text { get; set; } = string.Empty;
    public Font trueTypeFont { get; set; }
}
