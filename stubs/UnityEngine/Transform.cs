// Stand-in for the Unity engine's Transform: a GameObject's place in the tree and its local
// position, rotation and scale; a child's world position follows its parent's by translation and
// its world rotation turns with its parent's.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        /// <summary>
        /// Setting the parent keeps the world position and rotation, as in the engine.
        /// </summary>
        public Transform parent
        {
            get { return _parent; }
            set
            {
                var worldPosition = position;
                var worldRotation = rotation;
                if ((object)_parent != null)
                {
                    _parent._children.Remove(this);
                }
                _parent = value;
                if ((object)value != null)
                {
                    value._children.Add(this);
                }
                position = worldPosition;
                rotation = worldRotation;
                Engine.Sync(gameObject);
            }
        }

        public Vector3 position
        {
            get { return (object)_parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = (object)_parent == null ? value : value - _parent.position; }
        }

        public Quaternion rotation
        {
            get { return (object)_parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = (object)_parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        /// <summary>
        /// Finds a descendant by a path of child names such as "Panel/Label", inactive ones too.
        /// </summary>
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (var part in name.Split('/'))
            {
                t = t._children.Find(c => c.gameObject.name == part);
                if ((object)t == null)
                {
                    return null;
                }
            }
            return t;
        }
    }
}
