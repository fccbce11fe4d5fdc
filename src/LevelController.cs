/*
 * Tracks whether the race is playing or lost. Each Start records in saved data that the player has
 * played. Losing shows the continue panel; after that the level is either reloaded or the panel is
 * closed, with the score panel shown if asked.
 */
using UnityEngine;

public class LevelController : MonoBehaviour
{
	public enum LevelState
	{
		playing,
		loseGame
	}

	public LevelState currentLevelState;

	void Awake()
	{
		SingletonManager.Instance.levelController = this;
	}

	void Start()
	{
		SingletonManager.Instance.IsFirstTimePlaying = 0;
		SingletonManager.Instance.PlayerHasPlayed = true;
		SingletonManager.Instance.SaveData();

		SwitchState(LevelState.playing);
	}

	public void SwitchState(LevelState state)
	{
		currentLevelState = state;

		if (state == LevelState.loseGame)
		{
			SingletonManager.Instance.guiController.continueGameRoot.SetActive(true);
			SingletonManager.Instance.RefreshPanelNGUI(SingletonManager.Instance.guiController.continueGameRoot);
		}
	}

	public void ResetLevel()
	{
		// Reloading the current index rebuilds the scene; only objects kept with DontDestroyOnLoad
		// survive.
		Application.LoadLevel(Application.loadedLevel);
	}

	public void EndLoseLevel(bool showScore)
	{
		SingletonManager.Instance.guiController.continueGameRoot.SetActive(false);

		if (showScore)
		{
			SingletonManager.Instance.guiController.scoreMenuRoot.SetActive(true);
			SingletonManager.Instance.RefreshPanelNGUI(SingletonManager.Instance.guiController.scoreMenuRoot);
		}
	}
}
