// Stand-in for the Unity engine's audio holders: AudioClip, AudioSource and AudioListener keep what
// is set on them; no sound is played.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool playOnAwake = true;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;

        public static bool pause { get; set; }
    }
}
