// Stand-in for the Unity engine's remaining holders: colliders, NavMeshAgent (no navigation), the
// script attributes (RequireComponent adds the required component first), and the UnityEditor
// namespace that `using UnityEditor;` names.
using System;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class Collider2D : Behaviour
    {
    }

    public class NavMeshAgent : Behaviour
    {
        public float acceleration = 8;
        public float angularSpeed = 120;
        public bool autoBraking = true;
        public float baseOffset;
        public float radius = 0.5f;
        public float speed = 3.5f;
        public float stoppingDistance;
        private Vector3? _destination;

        /// <summary>The agent's own position until a destination has been set.</summary>
        public Vector3 destination
        {
            get { return _destination ?? transform.position; }
            set { _destination = value; }
        }

        public void Stop()
        {
        }

        public void Resume()
        {
        }
    }

    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }
}

namespace UnityEditor
{
    internal static class EditorNamespace
    {
    }
}
