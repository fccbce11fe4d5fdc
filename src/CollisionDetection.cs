/*
 * Passes every collision on this car part to the shared HealthController, tagged as Body or Top.
 */
using UnityEngine;

public class CollisionDetection : MonoBehaviour
{
	public enum Colliders
	{
		Body,
		Top
	}

	public Colliders colliderType;

	void OnCollisionEnter()
	{
		SingletonManager.Instance.healthController.ReceiveDamage(colliderType);
	}
}
