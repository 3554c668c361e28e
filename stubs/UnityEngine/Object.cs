// Stand-in for the Unity engine's Object: a named engine object; a destroyed one compares equal to
// null and is false as a bool, as in the engine.
namespace UnityEngine
{
    public class Object
    {
        private string _name = string.Empty;
        internal bool _destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public static void Destroy(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            var go = obj as GameObject;
            if ((object)go != null)
            {
                go._Destroy();
                return;
            }
            var component = obj as Component;
            if ((object)component != null && !(component is Transform))
            {
                component._Destroy();
                component.gameObject._components.Remove(component);
                return;
            }
            obj._destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var component = target as Component;
            var go = (object)component != null ? component.gameObject : target as GameObject;
            if ((object)go != null)
            {
                go._dontDestroyOnLoad = true;
            }
        }

        /// <summary>
        /// A GameObject is copied with its children and components (fields copied shallowly), as a
        /// new active object named "name(Clone)"; any other object is copied field by field.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            var go = original as GameObject;
            if ((object)go != null)
            {
                var clone = go._Clone(null);
                clone.name = go.name + "(Clone)";
                Engine.Sync(clone);
                return clone;
            }
            var copy = original._Copy();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        internal Object _Copy()
        {
            return (Object)MemberwiseClone();
        }

        public static implicit operator bool(Object obj)
        {
            return obj != null;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a._destroyed;
            bool bNull = (object)b == null || b._destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }
    }
}
