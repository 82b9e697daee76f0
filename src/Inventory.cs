/*
 * Keeps a count per pickup type for the current run, reached through a static instance, and copies
 * the counts into UI text every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class Inventory : MonoBehaviour
{
	public static Inventory instance;
	public int[] Items;

	[SerializeField] private Text[] ItemsUI;

    void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
		}

		instance = this;
	}

	public void Update()
	{
		for (int i = 0; i < Items.Length; i++)
		{
			// ItemsUI needs at least as many entries as Items.
			ItemsUI [i].text = Items [i].ToString ();
		}
	}
}
