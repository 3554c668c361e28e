/*
 * Shrinks the object while pressed and restores its start scale on release. It also exposes
 * isEnabled, which turns input on or off through the collider and tints the widgets through a
 * UIWidgetsColorController.
 */
using UnityEngine;

public class UIButtonEx : MonoBehaviour
{
    public Color NormalColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    public float PressedScale = 0.9f;
    public Color DisabledColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);

    private Vector3 _originalScale = new Vector3();
    private Vector3 _currentScale = new Vector3();
    private UIWidgetsColorController _colorController;
    /// <summary>
    /// OnEnable runs before Start on first activation, while _originalScale is still zero; this
    /// flag keeps that first call from scaling the object to nothing.
    /// </summary>
    private bool _isStarted = false;

    public bool isEnabled
    {
        get
        {
            // The button counts as enabled only if this component is enabled and a collider is
            // enabled. The 3D collider is checked first, then the 2D one. With no collider of
            // either kind, the component's own enabled state decides, as the setter toggles it.
            if (!enabled)
                return false;
            if (collider != null && collider.enabled)
                return true;
            Collider2D c2d = GetComponent<Collider2D>();
            return c2d != null ? c2d.enabled : collider == null;
        }
        set
        {
            if (isEnabled != value)
            {
                // The controller is found or added on the first change; it multiplies its Color
                // with each widget's color captured when it wakes.
                if (_colorController == null)
                {
                    _colorController = GetComponent<UIWidgetsColorController>();
                    if (_colorController == null)
                    {
                        _colorController = gameObject.AddComponent<UIWidgetsColorController>();
                    }
                }

                if (collider != null)
                {
                    collider.enabled = value;
                    if (value)
                        _colorController.SetColor(NormalColor);
                    else
                        _colorController.SetColor(DisabledColor);
                }
                else
                {
                    Collider2D c2d = GetComponent<Collider2D>();
                    if (c2d != null)
                    {
                        c2d.enabled = value;
                        _colorController.SetColor(value ? NormalColor : DisabledColor);
                    }
                    else
                    {
                        // With no collider of either kind, the component itself is toggled and no
                        // tint is applied.
                        enabled = value;
                    }
                }
            }
        }
    }

    void OnEnable()
    {
        if (_isStarted)
        {
            // A button deactivated while held comes back at its start scale.
            OnPress(false);
        }
    }

    void Start()
    {
        _originalScale = gameObject.transform.localScale;
        _isStarted = true;
    }

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            // Both x and y come from the original x, and z is set to 1: an original of (2, 1, 1)
            // with 0.9 gives (1.8, 1.8, 1).
            _currentScale.x = _currentScale.y = _originalScale.x * PressedScale;
            _currentScale.z = 1.0f;
            gameObject.transform.localScale = _currentScale;
        }
        else
        {
            gameObject.transform.localScale = _originalScale;
        }
    }
}
