/*
 * Plays the menu's yaw sound once through AudioManager, and loops the selected car's engine clip
 * on its own AudioSource, muted to match AudioManager.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MainMenuSoundController : MonoBehaviour
{
	public AudioClip yawSound;
	public AudioClip[] engineSounds;

	public void PlayYawSound()
	{
		SingletonManager.Instance.audioManager.Play(yawSound, transform.position, false);
	}

	public void ChangeCarEngineSound(int index)
	{
		AudioSource engine = GetComponent<AudioSource>();
		// index must lie within engineSounds; MainMenu gives it four clips.
		engine.clip = engineSounds[index];
		engine.loop = true;
		engine.mute = SingletonManager.Instance.audioManager.AudioMute;
		engine.Play();
	}
}
