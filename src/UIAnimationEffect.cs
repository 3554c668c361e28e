/*
 * Adds a legacy Animation component at runtime, registers each configured clip under its own name
 * and plays clips after their own delays. Clips play either one at a time, chosen by name, or all
 * in array order. OnEnable can start the first clip or the whole chain automatically, and
 * OnDisable stops the pending coroutines. The two coroutine fields hold the pending delayed start
 * and the wait before the next clip of the chain.
 */
using UnityEngine;
using System.Collections;

public class UIAnimationEffect : MonoBehaviour
{
    public enum AutomaticalPlayMode
    {
        None,
        Single,
        OneByOne,
    }
    /// <summary>
    /// One clip plus the seconds to wait before it starts.
    /// </summary>
    [System.Serializable]
    public class UIAnimation
    {
        public AnimationClip AnimationClip;
        public float DelayTime = 0.0f;
    }
    public AutomaticalPlayMode PlayAutomatically = AutomaticalPlayMode.None;
    public UIAnimation[] Animations = new UIAnimation[1];

    private Animation _animation;
    private Coroutine _playAnimationCoroutine;
    private Coroutine _finishAnimationCoroutine;

    /// <summary>
    /// Plays the first entry whose clip name matches; an unknown name does nothing.
    /// </summary>
    public void PlayAnimation(string animationName)
    {
        foreach (UIAnimation uiAnimation in Animations)
        {
            if (animationName == uiAnimation.AnimationClip.name)
            {
                _PlayAnimation(uiAnimation);
                break;
            }
        }
    }

    public void PlayAllAnimationsOneByOne()
    {
        _PlayAnimation(0);
    }

    private void _PlayAnimation(int i)
    {
        if (i >= 0 && i < Animations.Length)
        {
            UIAnimation uiAnimation = Animations[i];
            _PlayAnimation(uiAnimation);
            // Each step starts its clip and a wait of delay plus clip length before the next
            // index. Delays 0.5 and 0 with lengths 1 and 2 start clip 0 at 0.5 s and clip 1 at 1.5
            // s. The chain ends at 3.5 s on an index past the end.
            _finishAnimationCoroutine = StartCoroutine(_PlayAnimationQueued(i));
        }
    }

    IEnumerator _PlayAnimationQueued(int i)
    {
        if (i >= Animations.Length)
        {
            yield break;
        }

        UIAnimation uiAnimation = Animations[i];
        yield return new WaitForSeconds(uiAnimation.DelayTime + uiAnimation.AnimationClip.length);
        _finishAnimationCoroutine = null;
        _PlayAnimation(i + 1);
    }

    void _PlayAnimation(UIAnimation uiAnimation)
    {
        // A delay of zero or less plays the clip at once, with no coroutine.
        if (uiAnimation.DelayTime > 0.0f)
        {
            _playAnimationCoroutine = StartCoroutine(_DelayPlayAnimation(uiAnimation));
        }
        else
        {
            _animation.Play(uiAnimation.AnimationClip.name);
        }
    }

    IEnumerator _DelayPlayAnimation(UIAnimation uiAnimation)
    {
        yield return new WaitForSeconds(uiAnimation.DelayTime);
        _animation.Play(uiAnimation.AnimationClip.name);
        _playAnimationCoroutine = null;
    }

    void Awake()
    {
        // Create animation component in run-time
        if (_animation == null)
        {
            _animation = gameObject.AddComponent<Animation>();
        }
        // The component must not start a clip by itself; playback comes only from the calls in
        // this class.
        _animation.playAutomatically = false;

        // Add clips
        foreach (UIAnimation uiAnimation in Animations)
        {
            _animation.AddClip(uiAnimation.AnimationClip, uiAnimation.AnimationClip.name);
        }
    }

    void OnEnable()
    {
        // Runs on every enable, so reactivating the object restarts automatic playback.
        if (PlayAutomatically != AutomaticalPlayMode.None && Animations.Length > 0)
        {
            if (PlayAutomatically == AutomaticalPlayMode.Single)
            {
                PlayAnimation(Animations[0].AnimationClip.name);
            }
            else if (PlayAutomatically == AutomaticalPlayMode.OneByOne) 
            {
                PlayAllAnimationsOneByOne();
            }
        }
    }

    void OnDisable()
    {
        if (_playAnimationCoroutine != null)
        {
            StopCoroutine(_playAnimationCoroutine);
        }
        if (_finishAnimationCoroutine != null)
        {
            StopCoroutine(_finishAnimationCoroutine);
        }
    }
}
