// Stand-in for the Mega Shapes plug-in: shapes hold splines of knots; no mesh is built and nothing moves along them.
using System.Collections.Generic;
using UnityEngine;

public class MegaKnot
{
	public Vector3 p;
}

public class MegaSpline
{
	public List<MegaKnot> knots = new List<MegaKnot>();
}

public class MegaShape : MonoBehaviour
{
	public List<MegaSpline> splines = new List<MegaSpline>();
}

public class MegaShapeLine : MegaShape
{
}

public class MegaPathFollow : MonoBehaviour
{
	public MegaShape target;
}
