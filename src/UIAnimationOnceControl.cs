/*
 * Plays a named clip on the object's legacy Animation once. If the object is disabled before the
 * clip's length has passed, it plays the clip again from the start on the next enable.
 */
using UnityEngine;

public class UIAnimationOnceControl : MonoBehaviour
{
    private bool isEnabled = true;
    private string _playedAnimationName = string.Empty;
    private float _playStartTime = -1.0f;

    public void PlayAnimationOnce(string animationName)
    {
        if (gameObject.animation != null)
        {
            _playStartTime = -1.0f;
            if (isEnabled)
            {
                _playStartTime = Time.time;
                gameObject.animation.Play(animationName);
            }
            _playedAnimationName = animationName;
        }
    }

    void OnEnable()
    {
        isEnabled = true;
        
        // Resume to play animation
        if(!string.IsNullOrEmpty(_playedAnimationName))
        {
            PlayAnimationOnce(_playedAnimationName);
        }
    }

    void OnDisable()
    {
        // The clip counts as done only if it started and its full length passed. A 2 s clip
        // started at 10 s and disabled at 11 s keeps its name, so it is replayed.
        if (_playStartTime > 0.0f && (Time.time - _playStartTime) >= gameObject.animation[_playedAnimationName].length)
        {
            _playedAnimationName = string.Empty; // Animation has been played successfully
        }

        _playStartTime = -1.0f;
        isEnabled = false;
    }
}
