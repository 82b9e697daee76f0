/*
 * A pickup that adds one to its type's run count, plays a random sound and removes its parent
 * object.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
	[SerializeField] private int type;
	[SerializeField] private AudioClip[] sounds;

    public void Collect()
	{
		// type indexes Inventory.Items, so it must be below that array's length.
		Inventory.instance.Items [type]++;
		AudioSource.PlayClipAtPoint (sounds.RandomElement (), transform.position);
		Destroy (transform.parent.gameObject);
    }
}
