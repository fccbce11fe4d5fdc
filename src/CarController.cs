/*
 * Registers the car and its Rigidbody with SingletonManager on Awake.
 */
using UnityEngine;

public class CarController : MonoBehaviour
{
	public Rigidbody myRB;

	void Awake()
	{
		myRB = GetComponent<Rigidbody>();
		SingletonManager.Instance.carController = this;
	}
}
