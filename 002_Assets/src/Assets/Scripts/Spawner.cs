/*
 * Front for object pools. Spawn looks for the cache whose prefab matches and reuses its next
 * object at the given position and rotation. When no cache matches, or no Spawner exists, it
 * instantiates a new copy. Destroy deactivates objects that the pool handed out and really
 * destroys anything else. activeCachedObjects records which pooled objects are in use.
 */
using System.Collections.Generic;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    public static Spawner spawner;

    // Only prefabs that start again in OnEnable (Fly, FallingFood, FlyingFood, Mover): a pooled object is reused, never re-Started.
    [SerializeField]
    private ObjectCache[] caches;

    [System.NonSerialized]
    public Dictionary<GameObject, bool> activeCachedObjects;

    private void Awake()
    {
        spawner = this;
        if (caches == null)
            caches = new ObjectCache[0];

        int amount = 0;
        foreach (ObjectCache cache in caches)
        {
            cache.Initialize();
            amount += cache.cacheSize;
        }

        // The starting capacity is the sum of the cache sizes: caches of 2 and 3 give 5.
        activeCachedObjects = new Dictionary<GameObject, bool>(amount);
    }

    public static GameObject Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
    {
        ObjectCache cache = null;

        if (spawner)
        {
            // Takes the first cache whose prefab is the same object; a copy of a prefab does not
            // match.
            foreach (ObjectCache c in spawner.caches)
            {
                if (c.prefab == prefab)
                {
                    cache = c;
                    break;
                }
            }
        }

        if (cache == null)
            return (GameObject)Instantiate(prefab, pos, rot);

        GameObject go = cache.GetNextObjectInCache();
        go.transform.position = pos;
        go.transform.rotation = rot;
        go.SetActiveRecursively(true);
        // Adds the object to the dictionary, or marks it active again if it is already there,
        // which is how Destroy recognises pooled objects.
        spawner.activeCachedObjects[go] = true;

        return go;
    }

    public static void Destroy(GameObject go)
    {
        // A returned object keeps its key, so Destroy on an object already back in the pool just
        // deactivates it again.
        if (spawner && spawner.activeCachedObjects.ContainsKey(go))
        {
            go.SetActiveRecursively(false);
            spawner.activeCachedObjects[go] = false;
        }
        else
        {
            Object.Destroy(go);
        }
    }
}
