using UnityEngine;

[RequireComponent(typeof(MegaPathFollow))]
public class BackVehicleController : MonoBehaviour {

	MegaPathFollow pathFollow;
	
	public MegaShape shape;
	
	
	// Use this for initialization
	void Start () {
		pathFollow = GetComponent<MegaPathFollow>();
	}
	
	// Update is called once per frame
	void Update () {

		Debug.Log(pathFollow.target.splines[0].knots[pathFollow.target.splines[0].knots.Count-1].p);
		
		if (transform.position.x >= -90.5f) {
			pathFollow.target = shape;
		}
		
	}

}
