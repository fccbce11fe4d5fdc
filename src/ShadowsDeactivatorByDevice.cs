using UnityEngine;
 
public class ShadowsDeactivatorByDevice : MonoBehaviour {
 
	[Header("Global Deactivation")]
	public bool iPadShadows = true;
	public bool iPhoneShadows = true;
	public bool androidShadows = false;
 
	[Header("iPad Specific")]
	public bool iPad1Gen = true;
	public bool iPad2Gen = true;
	public bool iPad3Gen = true;
	public bool iPad4Gen = true;
	public bool iPad5Gen = true;
	public bool iPadMini1Gen = true;
	public bool iPadMini2Gen = true;
	public bool iPadMini3Gen = true;
	public bool iPadAir2 = true;
	 
	[Header("iPhone Specific")]
	public bool iPhone4 = true;
	public bool iPhone4S = true;
	public bool iPhone5 = true;
	public bool iPhone5C = true;
	public bool iPhone5S = true;
	public bool iPhone6 = true;
	public bool iPhone6Plus = true;
 
	private Light myLight;
 
	// Use this for initialization
	void Start () {
		myLight = gameObject.GetComponent<Light>();
 
		if(!myLight)
		{
			Debug.LogWarning("Put this script on a light!");
			return;
		}
		#if UNITY_ANDROID
		if(!androidShadows){
		myLight.shadows = LightShadows.None;
		return;
		}
		#endif
	}
}
