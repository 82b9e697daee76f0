/*
 * Wraps PlayerPrefs to keep the reached level and one count per pickup type. Missing keys read as
 * 0, so a fresh save starts at level 0 with no pickups.
 */
using UnityEngine;

public static class PP
{
	public static int GetLevel()
	{
		return PlayerPrefs.GetInt ("bird.level");
	}

	public static void SetLevel(int level)
	{
		PlayerPrefs.SetInt ("bird.level", level);
	}

	public static int GetPickup(int i)
	{
		return PlayerPrefs.GetInt ("bird.pickup" + i);
	}

	public static void SetPickup(int i, int value)
	{
		PlayerPrefs.SetInt ("bird.pickup" + i, value);
	}

	public static void StorePickups(int[] amounts)
	{
		for (int i = 0; i < amounts.Length; i++)
		{
			// Adds each run amount to the stored total, so a stored 2 plus 3 collected saves 5.
			SetPickup (i, GetPickup (i) + amounts [i]);
		}
	}
}
