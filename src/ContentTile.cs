using UnityEngine;

public class ContentTile : Tile
{
    public GameObject contentPrefab;
    public int maxContentSpawn;

    protected override void DestroyTile()
    {
        for (int i = 0; i < Random.Range(1, maxContentSpawn); i++)
        {
            GameObject contentGO = ObjectPoolController.Instantiate(contentPrefab, transform.position, Quaternion.identity);
            contentGO.transform.SetParent(transform.parent);
        }
        base.DestroyTile();
    }
}
