/*
 * Registers itself, then plays the hit and explosion clips once each at its own position through
 * AudioManager.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
	public AudioClip hitCar;
	public AudioClip explodeCar;

	void Awake()
	{
		SingletonManager.Instance.soundController = this;
	}

	public void PlayHitCar()
	{
		SingletonManager.Instance.audioManager.Play(hitCar, transform.position, false);
	}

	public void PlayExplodeCar()
	{
		SingletonManager.Instance.audioManager.Play(explodeCar, transform.position, false);
	}
}
