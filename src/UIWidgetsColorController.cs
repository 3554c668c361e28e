/*
 * Tints the widgets on this object and its children by multiplying Color with each widget's color
 * captured in Awake. It writes them on the first LateUpdate and afterwards only when Color differs
 * from the last write.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIWidgetsColorController : MonoBehaviour
{
    public Color Color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    private List<UIWidget> _widgets = new List<UIWidget>();
    private List<Color> _originalColors = new List<Color>();
    private Color _lastColor = new Color();
    private bool _isFirstTime = true;
    private float _startTime = 0.0f;

    public void SetGrayscale(float grayscale)
    {
        // Sets red, green and blue to one value and leaves alpha as it is.
        Color.r = Color.g = Color.b = grayscale;
    }

    public void SetColor(Color color)
    {
        Color = color;
    }

    void Awake()
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            _widgets.Add(widget);
            _originalColors.Add(widget.color);
        }

        UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
        if (widgets.Length > 0)
        {
            foreach (UIWidget child in widgets)
            {
                _widgets.Add(child);
                _originalColors.Add(child.color);
            }
        }
    }

    void LateUpdate()
    {
        if (_isFirstTime || _lastColor != Color)
        {
            if (_widgets.Count > 0)
            {
                for (int i = 0; i < _widgets.Count; ++i)
                {
                    // A Color of (0.5, 0.5, 0.5, 1) over an original of (1, 0.8, 0.6, 1) gives
                    // (0.5, 0.4, 0.3, 1).
                    _widgets[i].color = Color * _originalColors[i];
                }
            }
            _lastColor = Color;
            _isFirstTime = false;
        }
        return;
    }
}
