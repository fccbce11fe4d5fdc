/*
 * Race-screen GUI. It registers itself, hides its four panels at Start, and opens the pause panel
 * with time stopped. Continuing a lost race goes through a rewarded ad.
 */
using UnityEngine;

public class GUIController : MonoBehaviour
{
	public GameObject scoreMenuRoot;
	public GameObject shopMenuRoot;
	public GameObject pauseMenuRoot;
	public GameObject continueGameRoot;

	public GameObject MoreGamesBadgeLabel;
	public GameObject MoreGamesBadgeSprite;

	void Awake()
	{
		SingletonManager.Instance.guiController = this;
	}

	void Start()
	{
		scoreMenuRoot.SetActive(false);
		shopMenuRoot.SetActive(false);
		pauseMenuRoot.SetActive(false);
		continueGameRoot.SetActive(false);
	}

	public void EnablePauseMenu_Button()
	{
		pauseMenuRoot.SetActive(true);
		SingletonManager.Instance.RefreshPanelNGUI(pauseMenuRoot);
		// A time scale of 0 freezes physics and time-scaled updates until some other code restores
		// it.
		Time.timeScale = 0;
	}

	// A completed ad resets the level, an incomplete one ends it (AppEventHandler's listener).
	public void ContinueGame_Button()
	{
		AlleTro.Bridge.showHZIncentivizedAd("check-point");
	}

	public void UpdateBadge()
	{
		MoreGamesBadgeLabel.SetActive(true);
		MoreGamesBadgeSprite.SetActive(true);
		MoreGamesBadgeLabel.GetComponent<UILabel>().text = SingletonManager.Instance.Badge.ToString();
	}
}
