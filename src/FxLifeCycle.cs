/*
 * Deactivates its object once LifeTime seconds have passed since the last enable. For example,
 * enabled at 10.0 with 2.5, it turns off on the first frame at or after 12.5.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FxLifeCycle : MonoBehaviour
{
    public float LifeTime = 2.5f;

    private float _startTime;

    void OnEnable()
    {
        _startTime = Time.time;
    }

    void Update()
    {
        if (Time.time - _startTime >= LifeTime)
        {
            gameObject.SetActive(false);
        }
    }
}
