/*
 * Plays an intro clip once, then switches the same AudioSource to a second clip after the intro's
 * length has passed.
 */
using UnityEngine;
using System.Collections;

public class MusicPlayer : MonoBehaviour
{
	[SerializeField] private AudioSource audio;
	[SerializeField] private AudioClip StartClip;
	[SerializeField] private AudioClip LoopClip;

	private void Start()
	{
		GetComponent<AudioSource> ().loop = true;
		StartCoroutine (PlayMusic ());
	}

	IEnumerator PlayMusic()
	{
		audio.clip = StartClip;
		audio.Play ();
		// Waiting for the clip's length means the second clip starts right as the intro ends.
		yield return new WaitForSeconds (audio.clip.length);
		audio.clip = LoopClip;
		audio.Play ();
	}
}
