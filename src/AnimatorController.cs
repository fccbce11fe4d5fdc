/*
 * Looks up and keeps this object's required Animator on Awake; Idle has an empty body.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimatorController : MonoBehaviour
{
	private Animator vehicleAnimator;
		
	void Awake()
	{
		Init();
	}
	
	void Init()
	{
		vehicleAnimator = GetComponent<Animator>();
	}
	
	public void Idle()
	{
	}
}
