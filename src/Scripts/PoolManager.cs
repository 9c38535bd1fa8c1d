/*
 * Reuses copies of prefabs, grouped by prefab name. Spawn takes the first inactive copy from the
 * named list, or clones that prefab when every copy is active, then places and activates the
 * object.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour
{
    public static PoolManager Instance;

    public GameObject[] prefabs;

    Dictionary<string, List<GameObject>> pools = new Dictionary<string, List<GameObject>>();

    void Awake()
    {
        Instance = this;

        foreach (GameObject prefab in prefabs)
        {
            pools[prefab.name] = new List<GameObject>();
        }
    }

    public GameObject Spawn(string pool, Vector2 min, Vector2 max, Quaternion rotation)
    {
        // Picks x and y independently and uniformly between min and max.
        return Spawn(pool, new Vector2(Random.Range(min.x, max.x), Random.Range(min.y, max.y)), rotation);
    }

    public GameObject Spawn(string pool, Vector3 position, Quaternion rotation)
    {
        // An unknown pool name throws here; deactivating a copy returns it to the pool.
        GameObject spawned = pools[pool].Find(pooled => !pooled.activeSelf);

        if (spawned == null)
        {
            spawned = Instantiate(System.Array.Find(prefabs, prefab => prefab.name == pool));
            pools[pool].Add(spawned);
        }

        spawned.transform.position = position;
        spawned.transform.rotation = rotation;
        spawned.SetActive(true);

        return spawned;
    }
}
