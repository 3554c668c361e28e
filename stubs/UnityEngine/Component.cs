// Stand-in for the Unity engine's Component and Behaviour: a part of a GameObject, with the
// shortcuts to its object's transform and other components, and (Behaviour) an enabled switch.
namespace UnityEngine
{
    public class Component : Object
    {
        private GameObject _gameObject;

        public GameObject gameObject
        {
            get { return _gameObject; }
        }

        public Transform transform
        {
            get { return _gameObject.transform; }
        }

        public override string name
        {
            get { return _gameObject.name; }
            set { _gameObject.name = value; }
        }

        public Camera camera
        {
            get { return _gameObject.camera; }
        }

        public Collider collider
        {
            get { return _gameObject.collider; }
        }

        public Animation animation
        {
            get { return _gameObject.animation; }
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public Component GetComponent(System.Type type)
        {
            return _gameObject.GetComponent(type);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return _gameObject.GetComponentsInChildren<T>();
        }

        internal virtual void _Attach(GameObject go)
        {
            _gameObject = go;
            _destroyed = false;
        }

        internal virtual void _Destroy()
        {
            _destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            // Only a MonoBehaviour reacts to this switch. On other behaviours, such as this stub's
            // Animation, the flag is just stored, whereas in Unity disabling a component stops its
            // work.
            set
            {
                _enabled = value;
                var behaviour = this as MonoBehaviour;
                if ((object)behaviour != null)
                {
                    Engine.Sync(behaviour);
                }
            }
        }
    }
}
