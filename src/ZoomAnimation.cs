/*
 * Play sets the object's scale evenly to OriginalScale and enables the component. Update then
 * lerps the scale to TargetScale over ZoomInTime and back over ZoomOutTime, ending exactly on
 * OriginalScale and disabling itself.
 */
using UnityEngine;

public class ZoomAnimation : MonoBehaviour
{
    public float OriginalScale = 1.0f;
    public float TargetScale = 2.0f;
    public float ZoomInTime = 0.2f;
    public float ZoomOutTime = 0.2f;
    private Vector3 _vec3 = new Vector3();
    private float _startTime;
    private enum ZoomModes : int
    {
        Invalid = 0,
        ZoomIn = 1,
        ZoomOut = 2
    };
    private ZoomModes _mode;

    public void Play()
    {
        _startTime = Time.time;
        _mode = ZoomModes.ZoomIn;
        _vec3.x = OriginalScale;
        _vec3.y = OriginalScale;
        _vec3.z = OriginalScale;
        gameObject.transform.localScale = _vec3;
        this.enabled = true;
    }

    void Update ()
    {
        // In the Invalid mode the current x scale is kept and copied to all three axes.
        float Scale = gameObject.transform.localScale.x;
        float deltaTime = Time.time - _startTime;
        if (_mode == ZoomModes.ZoomIn)
        {
            if (deltaTime < ZoomInTime)
            {
                // With the defaults, 0.1 s after Play gives Lerp(1, 2, 0.5) = 1.5.
                Scale = Mathf.Lerp(OriginalScale, TargetScale, deltaTime / ZoomInTime);
            }
            else
            {
                // The switch frame keeps the last lerped scale, so TargetScale itself may never be
                // shown; the zoom-out clock restarts here.
                _startTime = Time.time;
                _mode = ZoomModes.ZoomOut;
            }
        }
        else if(_mode == ZoomModes.ZoomOut)
        {
            if(deltaTime < ZoomOutTime)
            {
                Scale = Mathf.Lerp(TargetScale, OriginalScale, deltaTime / ZoomOutTime);
            }
            else
            {
                Scale = OriginalScale;
                _mode = ZoomModes.Invalid;
                this.enabled = false;
            }
        }

        _vec3.x = Scale;
        _vec3.y = Scale;
        _vec3.z = Scale;
        gameObject.transform.localScale = _vec3;
    }
}
