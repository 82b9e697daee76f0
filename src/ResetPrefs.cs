/*
 * Offers a method that deletes every PlayerPrefs key, which resets the saved level and pickups to
 * zero.
 */
using UnityEngine;

public class ResetPrefs : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }

	public void ResetPref()
	{
		PlayerPrefs.DeleteAll ();
	}
}
