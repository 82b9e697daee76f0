/*
 * Game-over screen that stops player input when it activates and offers buttons to return Home or
 * restart World1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameOver : MonoBehaviour
{
	public BirdController BirdController;

	public void Awake()
	{
		// Awake runs when BirdController first activates this object, so bird input stops at
		// death.
		BirdController.enabled = false;
	}

	public void Home()
	{
		SceneManager.LoadScene ("Home");
	}


	public void Restart()
	{
		SceneManager.LoadScene ("World1");
	}
}
