/*
 * When destroyed, spawns a random number of contentPrefab copies from the object pool at its own
 * position, giving them the same parent, then runs the base crate teardown.
 */
using UnityEngine;
using System;
using uFrame.Kernel;
using uFrame.MVVM;


public class Chest : Crate
{
    public GameObject contentPrefab;

    public int minContentSpawn;
    public int maxContentSpawn;

    protected override void DestroyTile()
    {
        // The integer overload of Random.Range excludes the maximum, so min 1 and max 4 yield 1 to
        // 3 items.
        var count = UnityEngine.Random.Range(minContentSpawn, maxContentSpawn);
        for (var index = 0; index < count; index++)
        {
            var item = ObjectPoolController.Instantiate(contentPrefab, transform.position, Quaternion.identity);
            item.transform.SetParent(transform.parent);
        }

        base.DestroyTile();
    }
}
