/*
 * Handles the main menu buttons, each of which queues a "click" sound, so Sound.queue must already
 * exist. Update polls each frame so that any key or mouse button closes the credits panel while it
 * is shown. Starting a game shows the loading panel, switches the sound state and loads the "game"
 * scene asynchronously in a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuButtons : MonoBehaviour
{
	public GameObject loadingPanel;
	public GameObject settingsPanel;
	public GameObject creditsPanel;
	public bool displayingCredits;

	// Update is called once per frame
	void Update()
	{
		toggleCredits();
	}

	public void toggleCredits()
	{
		if (this.displayingCredits)
		{
			if (Input.anyKey)
			{
				closeCredits();
			}
		}
		
	}

	public void showCredits()
	{
		Sound.queue.Enqueue("click");
		this.creditsPanel.SetActive(true);
		this.displayingCredits = true;
	}

	public void closeCredits()
	{
		Sound.queue.Enqueue("click");
		this.creditsPanel.SetActive(false);
		this.displayingCredits = false;
	}

	public void startNewGame()
	{
		Sound.queue.Enqueue("click");
		loadingPanel.SetActive(true);
		Sound.setState("InGame");
		StartCoroutine(loadNewGame());
		
	}

	public void openSettingsPanel()
	{
		Sound.queue.Enqueue("click");
		settingsPanel.SetActive(true);
		this.settingsPanel.SetActive(true);
	}

	public void quitGame()
	{
		Application.Quit();
	}

	public IEnumerator loadNewGame()
	{
		while (true)
		{
			// LoadSceneAsync starts the load, and the inner loop yields one frame at a time until
			// it reports done.
			AsyncOperation gameLoad = SceneManager.LoadSceneAsync("game");
			while(!gameLoad.isDone)
			{
				yield return null;//makes coroutine wait until gameLoad is complete
			}
		}
	}
}
