/*
 * Builds a level strip from a fixed layout. For each entry it places a randomly chosen safe or
 * dangerous area prefab, side by side under this object.
 */
using UnityEngine;

public class LevelBuilder : MonoBehaviour
{
	public GameObject[] DangerousAreasPrefabs;
    public GameObject[] SafeAreasPrefabs;

    /// <summary>
    /// The layout has ten slots, so the strip is 307.2 units long.
    /// </summary>
    readonly int[] Areas = new[] { 0, 1, 1,     0, 1, 0,     1, 1, 0,     1 }; /* 1... is dangerous; 0... is safe */

    const float AreaWidth = 30.72f;

	public void Awake()
	{
		GenerateAreas ();
	}

    void GenerateAreas()
	{
		for (int i = 0; i < Areas.Length; i++)
		{
			if (Areas [i] == 1)
			{
				AddArea (DangerousAreasPrefabs.RandomElement (), i);
			}
			else
			{
				AddArea (SafeAreasPrefabs.RandomElement (), i);
			}
		}
    }

    void AddArea(GameObject area, int index)
	{
		// The slot index times 30.72 gives the x offset, so slot 3 starts at 92.16.
		Instantiate (area, Vector3.right * AreaWidth * index, Quaternion.identity, transform);
    }

    float DangerProbability(int index)
	{
        // Grows with the square root of the index: 0.1 at index 0, 0.15 at 1 and 0.2 at 4.
        return Mathf.Sqrt(index * 0.25f / 100) + 0.1f;
    }
}
