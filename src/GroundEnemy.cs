/*
 * Patrols left and right at a random speed and flips direction on a repeating timer. Once the
 * player enters its trigger, it switches to an attack. The sight object is hidden, a death zone is
 * enabled and an attack sound plays. After that, the enemy eases toward the player's position
 * every frame.
 */
using UnityEngine;

public class GroundEnemy : MonoBehaviour
{
	[SerializeField] private Collider2D coll;
	[SerializeField] private Rigidbody2D rb;
	[SerializeField] private Animator anim;
	[SerializeField] private AudioSource AS;
	[SerializeField] private AudioClip[] AttackSounds;
	[SerializeField] private GameObject los;
	[SerializeField] private GameObject deathZone;
	[SerializeField] private float walkSpeedMin;
	[SerializeField] private float walkSpeedMax;
	float walkSpeed;
	[SerializeField] private float jumpSpeed;
	[SerializeField] private float stopDist;
	[SerializeField] private bool StartLeft;
	[SerializeField] private float TurnTimeMin = 2;
	[SerializeField] private float TurnTimeMax = 3;
	Transform target;

	public void Start()
	{
		// The speed is drawn once per enemy, between walkSpeedMin and walkSpeedMax.
		walkSpeed = Random.Range (walkSpeedMin, walkSpeedMax);

		if (StartLeft)
			ChangeDir ();

		// The first turn delay and the repeat interval are drawn separately, for example a first
		// turn after 2.4 s and then one every 2.8 s. The timer keeps running during an attack.
		InvokeRepeating ("ChangeDir", Random.Range (TurnTimeMin, TurnTimeMax), Random.Range (TurnTimeMin, TurnTimeMax));
	}

    public void Update()
    {
		if (target == null)
		{
			transform.position = new Vector3 (transform.position.x + walkSpeed * Time.deltaTime, transform.position.y, transform.position.z);
		}

		if (target != null)
		{
			// Each frame moves a fraction Time.deltaTime * jumpSpeed of the remaining gap, which
			// gives an easing approach. With jumpSpeed 5 at 60 fps, about 8% of the gap closes per
			// frame.
			transform.position = Vector3.LerpUnclamped (transform.position, target.position, Time.deltaTime * jumpSpeed);
		}
	}

	private void ChangeDir()
	{
		// Speed and x scale are negated together, so the sprite keeps facing the way it walks.
		walkSpeed = -walkSpeed;
		transform.localScale = new Vector3 (-transform.localScale.x, transform.localScale.y);
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "Player")
		{
			Attack (other.transform);
		}
	}

	private void Attack(Transform player)
	{
		los.SetActive (false);
		deathZone.SetActive (true);
		anim.SetBool ("attack", true);
		target = player;
		AS.clip = AttackSounds.RandomElement ();
		AS.Play ();
	}
}
