/*
 * Owns one music AudioSource that lives across scenes, plus the shared AudioMute flag. One-shot
 * sounds get a new object each. Music, one-shots and the scene-wide pass all copy AudioMute when
 * they act.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	public bool AudioMute;
	public bool SourceMusicBegan;
	public AudioClip music;

	AudioSource musicSource;

	void Awake()
	{
		// Registering itself in SingletonManager is how the sound and menu scripts reach this
		// object.
		DontDestroyOnLoad(gameObject);
		SingletonManager.Instance.audioManager = this;

		musicSource = GetComponent<AudioSource>();
		if (!musicSource)
		{
			musicSource = gameObject.AddComponent<AudioSource>();
		}
	}

	// The new object belongs to the current scene and goes when it unloads.
	public void Play(AudioClip clip, Vector3 position, bool loop)
	{
		GameObject go = new GameObject("OneShotAudio");
		go.transform.position = position;

		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.loop = loop;
		source.mute = AudioMute;
		source.Play();
	}

	public void PlayMusic(bool loop)
	{
		musicSource.clip = music;
		musicSource.loop = loop;
		musicSource.mute = AudioMute;
		musicSource.Play();
	}

	public void SceneNeedsMute()
	{
		foreach (AudioSource source in FindObjectsOfType<AudioSource>())
		{
			source.mute = AudioMute;
		}
	}

	public bool SwitchOnOffMusic(bool forceMute, bool applyToScene)
	{
		// forceMute set to true always mutes. Otherwise the flag flips, for example from off to
		// on. The return value is true when sound ends up on.
		AudioMute = forceMute || !AudioMute;
		musicSource.mute = AudioMute;

		// Sound saved off at menu start leaves the music unstarted; turning sound on starts it.
		if (!AudioMute && !SourceMusicBegan)
		{
			SourceMusicBegan = true;
			PlayMusic(true);
		}

		if (applyToScene)
		{
			SceneNeedsMute();
		}

		return !AudioMute;
	}

	public void SwitchSoundSprites(GameObject on, GameObject off)
	{
		on.SetActive(!AudioMute);
		off.SetActive(AudioMute);
	}
}
