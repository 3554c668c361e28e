/*
 * Spins the object about its local Y axis at AngleSpeed degrees per second from its starting
 * angle.
 */
using UnityEngine;

public class SelfRotation : MonoBehaviour
{
    public float AngleSpeed;

    private float _startAngleY;
    private float _startTime = -1;

    private Vector3 _angle = new Vector3();

    void Start()
    {
        _startTime = Time.time;
        _startAngleY = gameObject.transform.localEulerAngles.y;
    }

    void Update()
    {
        // Recomputed from elapsed time each frame; X and Z are set to 0.
        _angle.y = (Time.time - _startTime) * AngleSpeed + _startAngleY;
        gameObject.transform.localEulerAngles = _angle;
    }
}
