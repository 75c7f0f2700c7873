/*
 * Plays clips by adding a new AudioSource to this object on each call, so sounds can overlap. A
 * one-shot source removes itself after the clip's length, and a looping source stays until
 * stopSound removes it. The lookup methods match sources by clip name.
 */
using UnityEngine;

public class GlobalAudio : MonoBehaviour 
{
	
	// Use this for initialization
	void Start () 
	{
	}
	
	public AudioSource playSound(AudioClip anAudioClip, bool aLoop, float aVolume)
	{		
		// DestructibleScript passes the result of Resources.Load cast with as, which is null when
		// the clip is not found.
		if(anAudioClip == null)
		{
			Debug.LogError("No audioclip, you tried to play a sound that does not exist, check names!");
			return null;
		}
		
		AudioSource audio = gameObject.AddComponent<AudioSource>();
		audio.clip = anAudioClip;
		
		audio.volume = aVolume;
		if(aLoop)
		{
			audio.loop = true;
		}
		else
		{
			// The timer equals the clip length, so a one-shot source is removed once its clip
			// finishes.
			Destroy(audio, anAudioClip.length);
		}
		
		audio.Play();
		
		return audio;
	}

	public void stopSound(string aName)
	{
		AudioSource[] audioSources = gameObject.GetComponents<AudioSource>();
		foreach(AudioSource asrc in audioSources)
		{
			if(asrc.clip != null && asrc.clip.name.Equals(aName))
			{
				Destroy(asrc);
				// Only the first source with a matching name is removed. A second source with the
				// same clip keeps playing.
				break;
			}
		}
	}
	
	public AudioSource getSound(string aName)
	{
		AudioSource[] audioSources = gameObject.GetComponents<AudioSource>();
		foreach(AudioSource asrc in audioSources)
		{
			if(asrc.clip != null && asrc.clip.name.Equals(aName))
			{
				return asrc;
			}
		}
		return null;
	}
	
	public void setVolumeAllSounds(float aVolume)
	{
		AudioSource[] audioSources = gameObject.GetComponents<AudioSource>();
		foreach(AudioSource asrc in audioSources)
		{
			// This only changes the sources that exist now. Later playSound calls use their own
			// volume argument.
			asrc.volume = aVolume;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
