using UnityEngine;

public class BackModule : MonoBehaviour {

	private MegaShapeLine line;
	
	
	private Vector3 finalKnotPos;
	
	// Use this for initialization
	void Awake () {
		
		line = GetComponentInChildren<MegaShapeLine>();
		
		GetFinalKnotPoint();

	}
	
	void GetFinalKnotPoint() {
		//get the last knot in the first spline (assuming the line has only one spline, which should be the case)
		
		int lastKnot = line.splines[0].knots.Count - 1;
		
		finalKnotPos = line.splines[0].knots[lastKnot].p;
		
		
	}
	
	public Vector3 FinalKnotPos {
		get {return finalKnotPos;}
		
	}
}
