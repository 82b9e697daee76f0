/*
 * Waits on the intro screen for Space or a click, then starts loading Home asynchronously.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Intro : MonoBehaviour
{
    public void Update()
    {
        if (Input.GetKeyDown (KeyCode.Space) || Input.GetMouseButtonDown (0))
		{
			SceneManager.LoadSceneAsync ("Home");
		}
    }
}
