// Stand-in for the Unity engine's Camera: an orthographic view of orthographicSize (half height in
// world units) through its transform, looking along its forward; nothing is drawn.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Rect rect = new Rect(0, 0, 1, 1);

        /// <summary>
        /// The first enabled camera on an active object.
        /// </summary>
        public static Camera main
        {
            get
            {
                // Any tag counts in this stub, unlike Unity, whose Camera.main takes only an
                // enabled camera tagged MainCamera.
                foreach (var go in Engine.Objects)
                {
                    if (go.activeInHierarchy)
                    {
                        var camera = go.GetComponent<Camera>();
                        if (camera != null && camera.enabled)
                        {
                            return camera;
                        }
                    }
                }
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            // Every camera is projected as orthographic here, unlike Unity, where a perspective
            // camera's scale depends on depth.
            float pixelsPerUnit = rect.height * Screen.height / 2 / orthographicSize;
            return new Vector3(
                (rect.x + rect.width / 2) * Screen.width + local.x * pixelsPerUnit,
                (rect.y + rect.height / 2) * Screen.height + local.y * pixelsPerUnit,
                local.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float pixelsPerUnit = rect.height * Screen.height / 2 / orthographicSize;
            var local = new Vector3(
                (position.x - (rect.x + rect.width / 2) * Screen.width) / pixelsPerUnit,
                (position.y - (rect.y + rect.height / 2) * Screen.height) / pixelsPerUnit,
                0);
            var rotation = transform.rotation;
            return new Ray(transform.position + rotation * local, rotation * Vector3.forward);
        }
    }
}
