using UnityEngine;

/// <summary>
/// Sets up the camera's viewport rect using two UIAnchors, ignoring the specified source camera's viewport rect.
/// Note that this script is not compatible with the UIRoot. It expects screen coordinates, and the UIRoot uses
/// orthographic projection. Use this script for the map, which renders to a render texture.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float		fullSize = 1.0f;

	Camera mCam;

	void Start ()
	{
		mCam = GetComponent<Camera>();
		
		if (sourceCamera == null)
		{
			// This falls back to the main camera only when sourceCamera is unset at Start.
			sourceCamera = Camera.main;
		}
	}

	void LateUpdate()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Screen y grows upward, so bottomRight gives the lower edge. On 960x640 with tl
			// (96,576) and br (864,64), the rect is (0.1, 0.1, 0.8, 0.8).
			Rect rect = new Rect(
				tl.x / Screen.width,
				br.y / Screen.height,
				(br.x - tl.x) / Screen.width,
				(tl.y - br.y) / Screen.height);
			// The ortho size scales with the rect height, so it is 0.8 × fullSize in that example.
			float orthoSize = fullSize * rect.height;
			
			if (rect != mCam.rect)
				mCam.rect = rect;

			if (mCam.orthographicSize != orthoSize)
				mCam.orthographicSize= orthoSize;
	}
	}
}
