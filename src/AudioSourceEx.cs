/*
 * Plays AudioClip once per enable, Delay seconds after the enable, on an AudioSource this
 * component adds.
 */
using UnityEngine;

public class AudioSourceEx : MonoBehaviour 
{
	public AudioClip AudioClip = null;
	public float Delay = 0;
	
	private AudioSource _audioSource = null;
	private float _startTime = 0;
	private bool _played = false;
	
	void OnEnable()
	{
		DebugEx.Assert(AudioClip!=null, "Audio Clip should NOT be null!");
		
		// The source is created only on the first enable, so changing AudioClip afterwards does
		// not reach it.
		if(_audioSource==null)
		{
			_audioSource = gameObject.AddComponent<AudioSource>();
			_audioSource.playOnAwake = false;
			_audioSource.clip = AudioClip;
		}
		_startTime = Time.time;
		_played = false;
	}
	
	void Update()
	{
		// _played limits each enable to a single Play call.
		if(!_played && Time.time-_startTime>=Delay)
		{
			_played = true;
			_audioSource.Play();
		}
	}
}
