using UnityEngine;

// This component is used to make the effects scene being able to start at any time.
public class FxScreenShakeCameraInEditor : MonoBehaviour
{
    /// <summary>
    /// Lets the effects scene replay a shake at any time by undoing the accumulated offsets every
    /// frame.
    /// </summary>
    private Camera _camera;
    private Vector3 _cameraOriginalPosition;
    private Quaternion _cameraOriginalRotation;

	// Use this for initialization
	void Start ()
	{
	    _camera = GetComponent<Camera>();
        // The baseline comes from Camera.main but is written to this object's camera. Both must be
        // the same camera for the reset to undo the shake.
        _cameraOriginalPosition = Camera.main.transform.position;
        _cameraOriginalRotation = Camera.main.transform.rotation;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Update runs before FxScreenShake's LateUpdate, so each frame's shake starts from the
        // original pose.
        _camera.transform.position = _cameraOriginalPosition;
        _camera.transform.rotation = _cameraOriginalRotation;
    }
}
