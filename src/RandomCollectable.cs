/*
 * Activates one randomly chosen entry of its item list at start, so only that item shows.
 */
using UnityEngine;

public class RandomCollectable : MonoBehaviour
{
    [SerializeField] private GameObject[] Items;

    void Start()
    {
	    Items.RandomElement ().SetActive (true);
    }

    void Update()
    {

    }
} 
