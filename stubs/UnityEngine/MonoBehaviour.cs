// Stand-in for the Unity engine's MonoBehaviour: a script component whose Awake, OnEnable, Start,
// Update, LateUpdate, OnDisable and OnDestroy the engine calls by name, and which runs coroutines.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _live;
        internal bool _started;

        /// <summary>
        /// Runs the routine at once up to its first yield; the engine resumes it in later frames.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Engine.Coroutines.Add(coroutine);
            coroutine._Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine._done = true;
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        internal bool _IsLive
        {
            get { return !_destroyed && enabled && gameObject.activeInHierarchy; }
        }

        internal override void _Attach(GameObject go)
        {
            base._Attach(go);
            _awoken = false;
            _live = false;
            _started = false;
        }

        internal override void _Destroy()
        {
            base._Destroy();
            Engine.Sync(this);
            if (_awoken)
            {
                Engine.Call(this, "OnDestroy", null);
            }
        }
    }
}
