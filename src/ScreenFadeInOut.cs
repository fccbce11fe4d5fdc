/*
 * Loads a scene at once, by build index or by name, with no fade.
 */
using UnityEngine;

public class ScreenFadeInOut : MonoBehaviour
{
	public void FadeOut(int buildIndex)
	{
		Application.LoadLevel(buildIndex);
	}

	public void FadeOut(string sceneName)
	{
		Application.LoadLevel(sceneName);
	}
}
