/*
 * Each time it is enabled, the label starts clear, then fades in from 0.3 alpha and rises by
 * FlyHight over the first half of LifeTime. After LifeTime it returns to its first position and
 * deactivates.
 */
using UnityEngine;

public class UILabelFadeAnimation1 : MonoBehaviour
{
    public float LifeTime = 1.2f;   
    public float FlyHight = 38.0f;

    private float _startTime;
    private float _inRate = 0.5f;
    private float _inTime;

    private UILabel _label;
    private Color _originalColor;
    private Vector3 _originalLocalPos;

    void OnEnable()
    {
        _startTime = Time.time;
        // Color, position and fade-in time are captured only on the first enable. Later runs
        // therefore start from the same place, and a changed LifeTime does not alter the fade-in
        // span.
        if (_label == null)
        {
            _label = gameObject.GetComponent<UILabel>();
            _originalColor = _label.color;
            _originalLocalPos = _label.transform.localPosition;
            _inTime = LifeTime * _inRate;
        }

        _originalColor.a = 0.0f;
        _label.color = _originalColor;
    }

    void Update()
    {
        float time = Time.time - _startTime;
        if (time > LifeTime)
        {
            gameObject.transform.localPosition = _originalLocalPos;
            gameObject.SetActive(false);
        }

        if (time < _inTime)
        {
            float t = time / _inTime;
            // With LifeTime 1.2 the fade-in lasts 0.6 s. At 0.3 s, t is 0.5, alpha is 0.8 and the
            // label is halfway up.
            _originalColor.a = 0.3f + t;
            _label.color = _originalColor;
            gameObject.transform.localPosition = new Vector3(_originalLocalPos.x, _originalLocalPos.y + FlyHight * t, _originalLocalPos.z);
        }
    }

    void OnDisable()
    {
        gameObject.SetActive(false);
    }
}
