// Stand-in for the Unity engine's GameObject: a named object with an active state, a Transform in a
// parent/child tree, and components whose life cycle the engine drives.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _dontDestroyOnLoad;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        /// <summary>
        /// An object outside the scene (a prefab template) is not listed, found or updated.
        /// </summary>
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            var t = new Transform();
            t._Attach(this);
            _components.Add(t);
            if (inScene)
            {
                Engine.Objects.Add(this);
            }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return (Transform)_components[0]; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                var parent = transform._parent;
                return _activeSelf && ((object)parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public Camera camera
        {
            get { return GetComponent<Camera>(); }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public Animation animation
        {
            get { return GetComponent<Animation>(); }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            _activeSelf = value;
            Engine.Sync(this);
        }

        /// <summary>
        /// Matches the whole name only, whereas Unity also takes a path with '/' and walks the
        /// hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var go in Engine.Objects)
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(string className)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (var type in assembly.GetTypes())
                {
                    if (type.Name == className && typeof(Component).IsAssignableFrom(type))
                    {
                        return AddComponent(type);
                    }
                }
            }
            Debug.LogError("AddComponent: no component class named '" + className + "'");
            return null;
        }

        public Component AddComponent(Type type)
        {
            // Only the first type of each RequireComponent is added, whereas Unity adds every type
            // it names.
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component._Attach(this);
            _components.Add(component);
            var behaviour = component as MonoBehaviour;
            if ((object)behaviour != null)
            {
                Engine.Sync(behaviour);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (var component in _components)
            {
                if (type.IsInstanceOfType(component) && !component._destroyed)
                {
                    return component;
                }
            }
            return null;
        }

        /// <summary>
        /// Components of type T on this object and its descendants that are active.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            _CollectInChildren(found);
            return found.ToArray();
        }

        private void _CollectInChildren<T>(List<T> found)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (var component in _components)
            {
                if (component is T && !component._destroyed)
                {
                    found.Add((T)(object)component);
                }
            }
            foreach (var child in transform._children)
            {
                child.gameObject._CollectInChildren(found);
            }
        }

        /// <summary>
        /// A method that no component has is skipped silently, whereas Unity by default logs an
        /// error that the message has no receiver.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (var component in _components.ToArray())
            {
                Engine.Call(component, methodName, null);
            }
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (var component in _components.ToArray())
            {
                Engine.Call(component, methodName, value);
            }
        }

        internal void _Destroy()
        {
            if (_destroyed)
            {
                return;
            }
            foreach (var child in transform._children.ToArray())
            {
                child.gameObject._Destroy();
            }
            _destroyed = true;
            foreach (var component in _components.ToArray())
            {
                component._Destroy();
            }
            var parent = transform._parent;
            if ((object)parent != null)
            {
                parent._children.Remove(transform);
            }
            Engine.Objects.Remove(this);
        }

        internal GameObject _Clone(Transform parent)
        {
            var clone = new GameObject(name);
            clone._activeSelf = _activeSelf;
            var t = clone.transform;
            t.localPosition = transform.localPosition;
            t.localRotation = transform.localRotation;
            t.localScale = transform.localScale;
            if ((object)parent != null)
            {
                t._parent = parent;
                parent._children.Add(t);
            }
            foreach (var child in transform._children)
            {
                child.gameObject._Clone(t);
            }
            for (int i = 1; i < _components.Count; i++)
            {
                var component = (Component)_components[i]._Copy();
                component._Attach(clone);
                clone._components.Add(component);
            }
            return clone;
        }
    }
}
