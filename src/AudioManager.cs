/*
 * Keeps the last-awoken instance as the shared one and plays sounds: effects found as children by
 * name, and background music from _bgmSources by index, which StopBGM stops one by one.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

	static AudioManager _sharedInstance = null;

	public AudioSource[] _bgmSources = null;

	void Awake()
	{
		_sharedInstance = this;
	}

	public static AudioManager GetSharedInstance()
	{
		return _sharedInstance;
	}

	// Plays the child AudioSource of that name.
	public void PlayAudioSource(string sourceName)
	{
		transform.Find(sourceName).GetComponent<AudioSource>().Play();
	}

	public void PlayBGM(int index, float volume)
	{
		_bgmSources[index].volume = volume;
		_bgmSources[index].Play();
	}

	public void StopBGM()
	{
		foreach (AudioSource source in _bgmSources)
		{
			source.Stop();
		}
	}
}
