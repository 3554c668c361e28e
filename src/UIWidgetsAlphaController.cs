/*
 * Scales the alpha of the widgets on this object and its children by Alpha every LateUpdate, each
 * against the alpha it had when first tracked. Awake collects them, AddWidget and AddPrefab add
 * more, and Refresh restores the originals and collects again.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIWidgetsAlphaController : MonoBehaviour
{
    /// <summary>
    /// Starting at 0, every tracked widget is fully clear until Alpha is raised; Alpha 0.5 with an
    /// original of 0.8 gives 0.4.
    /// </summary>
    public float Alpha = 0.0f;
    private List<UIWidget> _widgets = new List<UIWidget>();
    private List<float> _originalAlphas = new List<float>();

    /// <summary>
    /// The original is read at call time, so a widget this controller already scales records its
    /// scaled alpha.
    /// </summary>
    public void AddWidget(UIWidget newWidget)
    {
        if(newWidget != null)
        {
            _widgets.Add(newWidget);
            _originalAlphas.Add(newWidget.alpha);
        }
        return;
    }

    public void AddPrefab(GameObject gameobject)
    {
        if (gameobject != null)
        {
            UIWidget[] sceneWidgets = gameobject.GetComponentsInChildren<UIWidget>();
            foreach (UIWidget child in sceneWidgets)
            {
                AddWidget(child);
            }
        }
        return;
    }

    public void Refresh()
    {
        // Gives every tracked widget its original alpha back before the lists are rebuilt from this
        // object and its children, so their current alphas are the originals again.
        for (int i = 0; i < _widgets.Count; ++i)
        {
            _widgets[i].alpha = _originalAlphas[i];
        }
        _widgets.Clear();
        _originalAlphas.Clear();
        Awake();
    }

    void Awake()
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            _widgets.Add(widget);
            _originalAlphas.Add(widget.alpha); 
        }

        // GetComponentsInChildren also returns this object's own widget, so that widget is tracked
        // twice with the same original and both writes agree.
        UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
        if (widgets.Length > 0)
        {
            foreach (UIWidget child in widgets)
            {
                _widgets.Add(child);
                _originalAlphas.Add(child.alpha);
            }
        }
    }

    void LateUpdate()
    {
        for(int i = 0; i < _widgets.Count; ++i)
        {
            _widgets[i].alpha = Alpha * _originalAlphas[i];
        }
    }
}
