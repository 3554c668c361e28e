// Stand-in for the Unity engine's legacy Animation: clips by name and which one plays since when;
// a clip plays for its length (nothing is animated).
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class AnimationState
    {
        public AnimationClip clip { get; internal set; }

        public string name { get; internal set; }

        public float length
        {
            get { return clip.length; }
        }
    }

    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
        private string _playing;
        private float _playStartTime;

        public bool playAutomatically = true;

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                return _states.TryGetValue(name, out state) ? state : null;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            var state = new AnimationState();
            state.clip = clip;
            state.name = newName;
            _states[newName] = state;
        }

        public AnimationClip GetClip(string name)
        {
            var state = this[name];
            return state != null ? state.clip : null;
        }

        public bool Play(string animation)
        {
            if (this[animation] == null)
            {
                return false;
            }
            _playing = animation;
            _playStartTime = Time.time;
            return true;
        }

        public bool IsPlaying(string name)
        {
            var state = this[name];
            return name == _playing && state != null && Time.time - _playStartTime < state.length;
        }

        /// <summary>
        /// Blend and CrossFade both switch to the clip at once, as Play does, whereas Unity fades
        /// the weights over time.
        /// </summary>
        public void Blend(string animation)
        {
            Play(animation);
        }

        public void CrossFade(string animation)
        {
            Play(animation);
        }

        /// <summary>
        /// Plays the clip at once and returns its own state, whereas Unity waits for the current
        /// clips to end and returns a copy.
        /// </summary>
        public AnimationState CrossFadeQueued(string animation)
        {
            Play(animation);
            return this[animation];
        }
    }
}
