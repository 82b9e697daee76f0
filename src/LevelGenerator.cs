/*
 * Generates a 1000-column ground profile on wake and fills a tilemap with a solid column of one
 * tile up to each height. Heights start at 3 and can only change where the last two columns match.
 * Otherwise the previous height is repeated, so every level run lasts at least two columns. New
 * heights are drawn from a weighted pool kept between 1 and 7.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;

public class LevelGenerator : MonoBehaviour
{
    const int Width = 1000;
    const int MaxGroundHeight = 7;

    public Tilemap Tilemap;
    public TileBase TileBase;
    public GameObject[] EnemyPrefabs;
    public GameObject[] PickupItemsPrefabs;
    public GameObject[] GroundObjectsPrefabs;
    public GameObject[] FloatingObjectsPrefabs;

    public void Awake()
    {
        var groundHeights = GenerateGroundHeights();
        GenerateTilemap(groundHeights);
    }

    void GenerateTilemap(int[] groundHeights)
    {
        List<Vector3Int> positions = new List<Vector3Int>();
        for (int i = 0; i < groundHeights.Length; i++)
        {
            for (int j = 0; j < groundHeights[i]; j++)
            {
                // Column i gets tiles from row 0 up to its height minus 1, so a height of 3 fills
                // rows 0, 1 and 2.
                positions.Add(new Vector3Int(i, j, 0));
            }
        }

        // Every position gets the same tile, which gives an array of matching length for SetTiles.
        var tiles = positions.Select(position => TileBase);

        // Clearing first removes any tiles already painted on the map.
        Tilemap.ClearAllTiles();
        Tilemap.SetTiles(positions.ToArray(), tiles.ToArray());
    }

    int[] GenerateGroundHeights()
    {
        var groundHeights = new int[Width];

        // Two equal seed columns make column 2 a random draw.
        groundHeights[0] = groundHeights[1] = 3;

        for (int i = 2; i < groundHeights.Length; i++)
        {
            // The previous tile doesn't give us any information.
            if (groundHeights[i - 1] == groundHeights[i - 2])
            {
                groundHeights[i] = RandomHeight(groundHeights[i - 1]);
                continue;
            }

            // After a change, the new height is repeated once. For example, the sequence can run
            // 3, 3, 4, 4, 4, 2, 2.
            groundHeights[i] = groundHeights[i - 1];
        }

        return groundHeights;
    }

    int RandomHeight(int previousHeight)
    {
        List<int> options = new List<int>();
        // Before clipping the weights total 50, so staying put is 70%, +1 is 10%, -1 is 8%, +2 is
        // 6%, -2 is 4% and -3 is 2%.
        AddGroundOption(options, previousHeight, 35);
        AddGroundOption(options, previousHeight + 1, 5);
        AddGroundOption(options, previousHeight - 1, 4);
        AddGroundOption(options, previousHeight + 2, 3);
        AddGroundOption(options, previousHeight - 2, 2);
        AddGroundOption(options, previousHeight - 3, 1);

        return options.RandomElement();
    }

    void AddGroundOption(List<int> options, int option, int frequency)
    {
        // Out-of-range options are dropped and their share goes to the rest. At height 1 only 1, 2
        // and 3 remain, weighted 35, 5 and 3.
        if (option >= 1 && option <= MaxGroundHeight)
        {
            for (int i = 0; i < frequency; i++)
            {
                options.Add(option);
            }
        }
    }
}
