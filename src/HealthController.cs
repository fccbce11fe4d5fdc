using UnityEngine;
using System.Collections;

public class HealthController : MonoBehaviour
{
	private float maxLifePoints;
	public int initLifePoints;
	private float currentLifePoints;
	public int minSpeedLifePoint = -5;
	public int maxSpeedLifePoint = 9;
	private bool maxLifeSetted = false;
	private bool dying = false;

	public System.Action onLoseByLife = () => { };

	/// <summary>
	/// Runs as a coroutine: seeds life from initLifePoints, polls every frame until the
	/// MaxLifePoints setter runs, then adds that value and makes the sum the new maximum. For
	/// example, init 3 and a set maximum of 10 give current and max 13.
	/// </summary>
	IEnumerator Start ()
	{
		SingletonManager.Instance.healthController = this;

		currentLifePoints = initLifePoints;

		while (!maxLifeSetted)
			yield return new WaitForSeconds (0);

		currentLifePoints += maxLifePoints;

		maxLifePoints = currentLifePoints;
	}

	public void Die ()
	{
		if (SingletonManager.Instance.levelController.currentLevelState == LevelController.LevelState.playing)
		{
			dying = true;

			onLoseByLife ();

			SingletonManager.Instance.soundController.PlayExplodeCar ();

			SingletonManager.Instance.levelController.SwitchState (LevelController.LevelState.loseGame);
		}
	}

	public void ReceiveDamage (CollisionDetection.Colliders thatCollider)
	{
		SingletonManager.Instance.soundController.PlayHitCar ();

		// A hit on the Top collider empties life regardless of speed.
		if (thatCollider == CollisionDetection.Colliders.Top)
			currentLifePoints = 0;
		else
			currentLifePoints -= Mathf.RoundToInt (Mathf.Abs (Mathf.Clamp (SingletonManager.Instance.carController.myRB.velocity.x, minSpeedLifePoint, maxSpeedLifePoint)));

		CheckLifePoints ();
	}

	void CheckLifePoints ()
	{
		// Die sets dying only while playing, so later hits don't trigger it again.
		if (currentLifePoints <= 0 && !dying)
		{
			currentLifePoints = 0;

			Die ();
		}
	}

	public float MaxLifePoints {
		get {
			return maxLifePoints;
		}
		set {
			maxLifeSetted = true;

			maxLifePoints = value;
		}
	}

	public float CurrentLifePoints {
		get {

			// Negative values are clamped to zero on read as well as on write.
			if (currentLifePoints < 0)
				currentLifePoints = 0;

			return currentLifePoints;
		}
		set {
			currentLifePoints = value;

			if (currentLifePoints < 0)
				currentLifePoints = 0;
		}
	}
}
