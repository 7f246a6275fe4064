using System.Collections;
using System.Collections.Generic;
using GALMEZA.Patterns;
using UnityEngine;

/// <summary>
/// Keeps despawned instances inactive under the pool and hands them out again for the same
/// prefab. An object that did not come from the pool (a scene object, a plain Instantiate) is
/// destroyed on despawn.
/// </summary>
public class SmartPool : Singleton<SmartPool>
{
    /// <summary>
    /// Every instance the pool created, mapped to its prefab; anything missing here is destroyed on
    /// despawn instead of pooled.
    /// </summary>
    private readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();
    private readonly Dictionary<GameObject, List<GameObject>> despawned = new Dictionary<GameObject, List<GameObject>>();

    public GameObject Spawn(GameObject prefab)
    {
        List<GameObject> free;
        GameObject go;
        if (despawned.TryGetValue(prefab, out free) && free.Count > 0)
        {
            // Taking the last item lets RemoveAt avoid shifting the list.
            go = free[free.Count - 1];
            free.RemoveAt(free.Count - 1);
            // Pooled objects wait under the pool, so detach before reuse.
            go.transform.SetParent(null);
        }
        else
        {
            go = (GameObject)Instantiate(prefab);
            prefabOf[go] = prefab;
        }
        go.SetActive(true);
        return go;
    }

    public GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        GameObject go = Spawn(prefab);
        go.transform.position = position;
        go.transform.rotation = rotation;
        return go;
    }

    public GameObject Spawn(GameObject prefab, Transform parent, Vector3 localScale)
    {
        GameObject go = Spawn(prefab);
        go.transform.SetParent(parent, false);
        go.transform.localScale = localScale;
        return go;
    }

    public void Despawn(GameObject go)
    {
        GameObject prefab;
        if (!prefabOf.TryGetValue(go, out prefab))
        {
            Destroy(go);
            return;
        }
        List<GameObject> free;
        if (!despawned.TryGetValue(prefab, out free))
            despawned[prefab] = free = new List<GameObject>();
        // Despawning twice is ignored, so the object cannot be handed out twice.
        if (free.Contains(go))
            return;
        go.SetActive(false);
        go.transform.SetParent(transform, false);
        free.Add(go);
    }

    public void Despawn(GameObject go, float delay)
    {
        // The object stays active and in use until the delay ends.
        StartCoroutine(DespawnLater(go, delay));
    }

    private IEnumerator DespawnLater(GameObject go, float delay)
    {
        yield return new WaitForSeconds(delay);
        Despawn(go);
    }
}
