/*
 * Fades one AudioSource's volume toward a target over time, and can start a new clip while fading
 * in. Start finds or adds the AudioSource, so the setter and fade methods need Start to have run
 * first. The fade methods record a start time, start volume, target and mode. Each Update then
 * moves the volume linearly until the fade time passes.
 */
using UnityEngine;

public class AudioEffect : MonoBehaviour
{	
	private AudioSource _audioSource = null;
	private AudioClip _audioClip = null;
	
	/// <summary>
	/// Target volume of the current fade. A fade-out only lowers it and a fade-in only raises it.
	/// </summary>
	private float _volume = 0;
	private float _fadeTime = 0;
	private FadeMode _fadeMode = FadeMode.None;
	
	private float _fadeStartTime = 0;
	private float _fadeStartVolume = 0;
		
	private enum FadeMode
	{
		None, FadeIn, FadeOut
	}
	
	void Start()
	{
		if(_audioSource==null)
		{
			_audioSource = gameObject.GetComponent<AudioSource>();
			if(_audioSource==null)
			{
				_audioSource = gameObject.AddComponent<AudioSource>();
				_audioSource.playOnAwake = false;
			}
		}
	}
	
    public void SetPlayOnAwake(bool playOnAwake) 
	{
		_audioSource.playOnAwake = playOnAwake;
	}
	
	public void FadeOutAudio(float targetVolume, float fadeTime)
	{
		// Example: target 0.8, FadeOutAudio(0.2, 1) gives min(0.2, 0.8) = 0.2; FadeOutAudio(0.9,
		// 1) keeps 0.8.
		_volume = Mathf.Min(targetVolume, _volume);
		_fadeTime = fadeTime;
		_fadeMode = FadeMode.FadeOut;
		_fadeStartTime = Time.time;
		_fadeStartVolume = _audioSource.volume;
	}
	
	public void FadeInAudio(AudioClip audioClip, float targetVolume, float fadeTime, bool loop)
	{
		// A start volume of -1 fails the startVolume >= 0 test below, so the source keeps its
		// current volume.
		FadeInAudio(audioClip, targetVolume, fadeTime, loop, -1);
	}
	
	public void FadeInAudio(AudioClip audioClip, float targetVolume, float fadeTime, bool loop, float startVolume)
	{
		// Passing the clip already playing leaves playback running and only retargets the volume.
		if(audioClip!=null && audioClip != _audioClip)
		{
			_audioSource.Stop();
			_audioSource.clip = audioClip;
			if(startVolume >= 0)
			{
				_audioSource.volume = startVolume;
			}
			_audioSource.Play();
			_audioClip = audioClip;
		}
		
		_audioSource.loop = loop;
		
		// Example: target 0.8, FadeInAudio(clip, 0.5, ...) keeps 0.8, so a fade-in never lowers
		// the target.
		_volume = Mathf.Max(targetVolume, _volume);
		_fadeTime = fadeTime;
		_fadeMode = FadeMode.FadeIn;
		_fadeStartTime = Time.time;
		_fadeStartVolume = _audioSource.volume;
	}
	
	void Update()
	{
		if(_fadeMode!=FadeMode.None)
		{
			float d = Time.time-_fadeStartTime;
			// With a fade time of 0, d >= 0 holds on the first Update, so the volume jumps to the
			// target with no division by zero.
			if(d >= _fadeTime)
			{
				_audioSource.volume = _volume;
				if(_fadeMode == FadeMode.FadeOut)
				{
					// Clearing the clip after a fade-out lets a later FadeInAudio with that same
					// clip restart it.
					_audioClip = null;
				}
				_fadeMode = FadeMode.None;
			}
			else
			{
				// Linear step, e.g. start 0.2, target 1, fade time 2, d 0.5: 0.2 + 0.8 * 0.5 / 2 =
				// 0.4.
				_audioSource.volume = _fadeStartVolume + (_volume-_fadeStartVolume) * d / _fadeTime;
			}
		}
	}
}
