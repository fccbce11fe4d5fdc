/*
 * On each frame where the car's x velocity exceeds 0.5, shifts this object 0.1 units left.
 */
using UnityEngine;

public class BackScroller : MonoBehaviour {


	void Update () {
		if (SingletonManager.Instance.carController.myRB.velocity.x > 0.5f)
		transform.position = new Vector3 (transform.position.x - 0.1f, transform.position.y, transform.position.z);
	}


}
