/*
 * Tile that spawns copies of contentPrefab when destroyed, then runs the normal tile destruction.
 */
using UnityEngine;

public class ContentTile : Tile
{
    public GameObject contentPrefab;
    public int maxContentSpawn;

    protected override void DestroyTile()
    {
        // The integer overload excludes the upper bound, so maxContentSpawn 4 gives 1 to 3 items.
        int count = Random.Range(1, maxContentSpawn);
        for (int i = 0; i < count; i++)
        {
            GameObject contentGO = ObjectPoolController.Instantiate(contentPrefab, transform.position, Quaternion.identity);
            // Spawned items are parented to the tile's parent, so they stay after the tile returns
            // to the pool.
            contentGO.transform.SetParent(transform.parent);
        }
        base.DestroyTile();
    }
}
