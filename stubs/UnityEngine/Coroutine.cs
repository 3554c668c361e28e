// Stand-in for the Unity engine's coroutine types: Coroutine (a running IEnumerator that the engine
// resumes when what it yielded is over), YieldInstruction and WaitForSeconds.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _owner;
        internal bool _done;
        private readonly IEnumerator _routine;
        private object _waitFor;
        private int _yieldFrame;
        private float _resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _routine = routine;
        }

        /// <summary>
        /// Never in the frame of the yield: null waits a frame, WaitForSeconds game time, a
        /// Coroutine its end, a WWW its completion.
        /// </summary>
        internal bool _IsReady
        {
            get
            {
                if (Engine.FrameCount <= _yieldFrame)
                {
                    return false;
                }
                if (_waitFor is WaitForSeconds)
                {
                    return Time.time >= _resumeTime;
                }
                var coroutine = _waitFor as Coroutine;
                if (coroutine != null)
                {
                    return coroutine._done;
                }
                var www = _waitFor as WWW;
                return www == null || www.isDone;
            }
        }

        internal void _Step()
        {
            bool more;
            try
            {
                more = _routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (!more)
            {
                _done = true;
                // A coroutine that waits on this one goes on in the same frame.
                foreach (var waiting in Engine.Coroutines.ToArray())
                {
                    if (!waiting._done && waiting._waitFor == this && waiting._yieldFrame < Engine.FrameCount)
                    {
                        waiting._Step();
                    }
                }
                return;
            }
            _waitFor = _routine.Current;
            _yieldFrame = Engine.FrameCount;
            var wait = _waitFor as WaitForSeconds;
            if (wait != null)
            {
                _resumeTime = Time.time + wait._seconds;
            }
        }
    }
}
