/*
 * Tiles the background by placing a row of prefab copies side by side under this object when it
 * wakes.
 */
using UnityEngine;

public class BackgroundGenerator : MonoBehaviour
{
	public GameObject BackgroundPrefab;
	
	private const int Copies = 34;
	private const float BackgroundWidth = 61.44f;

    public void Awake()
    {
        for (var i = 0; i < Copies; i++)
		{
            // Copy i sits at x = 61.44 * i, so the last of the 34 copies starts at x = 2027.52.
            Instantiate(BackgroundPrefab, Vector3.right * BackgroundWidth * i, Quaternion.identity, transform);
        }
    }
}
