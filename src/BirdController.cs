/*
 * Moves the player each frame from the arrow keys or the on-screen buttons, and makes it fly while
 * Space or the right half of the screen is held. It also handles trigger contacts. Collectables
 * are collected. Death zones show the game-over UI and destroy the player. The level end adds this
 * run's inventory to the saved pickups and loads the Home scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BirdController : MonoBehaviour
{
    [SerializeField] private GameObject GameOver;
    [SerializeField] private GameObject FadeToBalck;
	[SerializeField] private Rigidbody2D rb;
	[SerializeField] private Animator anim;
	[SerializeField] private float speed;
	[SerializeField] private AudioSource AS;
	[SerializeField] private AudioSource ASWings;
	[SerializeField] private AudioClip[] JumpSounds;
	[SerializeField] private ControlButton LeftButton;
	[SerializeField] private ControlButton RightButton;

    public void Update()
    {
	    // Right wins when both directions are held.
	    if (Input.GetKey(KeyCode.RightArrow) || RightButton.isPressed)
	    {
		    transform.position = new Vector3 (transform.position.x + speed * Time.deltaTime, transform.position.y, transform.position.z);
			// Using Mathf.Abs sets the facing from the direction of travel, whatever the current
			// sign of the x scale.
			transform.localScale = new Vector3(Mathf.Abs (transform.localScale.x), transform.localScale.y);
			anim.SetBool ("move", true);
	    }
	    else if (Input.GetKey(KeyCode.LeftArrow) || LeftButton.isPressed)
	    {
			transform.position = new Vector3 (transform.position.x - speed * Time.deltaTime, transform.position.y, transform.position.z);
			transform.localScale = new Vector3 (-Mathf.Abs (transform.localScale.x), transform.localScale.y);
			anim.SetBool ("move", true);
		}
		else
		{
			anim.SetBool ("move", false);
		}


	    if (Input.GetKey(KeyCode.Space) || (Input.GetMouseButton(0) && Input.mousePosition.x > Screen.width / 2))
        {
	        if (!ASWings.isPlaying)
		    {
			    ASWings.Play ();
		    }

		    // The jump sound plays only on the first frame of a press, while the wing sound keeps
		    // going for as long as the input is held.
		    if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))
			{
				AS.clip = JumpSounds.RandomElement ();
				AS.Play ();
			}

		    // Vertical velocity is set to speed on every held frame, so the climb rate equals the
		    // walking speed, and the horizontal velocity is kept.
		    rb.velocity = new Vector2 (rb.velocity.x, speed);
		    anim.SetBool ("fly", true);
		    // Returning skips the lines below, so the wing sound and the fly animation stay on.
		    return;
        }

        ASWings.Stop();
        anim.SetBool("fly", false);
    }

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "Collectable")
		{
			other.GetComponent<Item> ().Collect ();
		}

		if (other.tag == "Death")
		{
			GameOver.SetActive (true);
			FadeToBalck.SetActive (true);
			Destroy (gameObject);
		}

		if (other.tag == "EndLevel")
		{
			// Pickups gathered this run are added to the saved totals before Home loads.
			PP.StorePickups (Inventory.instance.Items);
			SceneManager.LoadScene ("Home");
		}
	}
}
