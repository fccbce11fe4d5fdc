// Stand-in for the rating plug-in: asks for a rating (prints the prompt) only when a network is reachable.
using UnityEngine;

public class UniRate
{
	public static readonly UniRate Instance = new UniRate();

	public void RateIfNetworkAvailable()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
			Debug.Log("Rate: prompt shown");
	}
}
