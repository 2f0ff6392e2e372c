/*
 * Pools instances of one prefab. Initialize creates cacheSize inactive copies, each with its index
 * appended to its name, and must run before the first lookup. GetNextObjectInCache scans
 * round-robin from cacheIndex for an inactive copy. When all copies are active, it instantiates
 * another, appends it, grows cacheSize and records it as false in Spawner's activeCachedObjects.
 * Returned objects are not activated here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ObjectCache
{
	private int cacheIndex;

	private List<GameObject> objects;

	public int cacheSize = 10;

	public GameObject prefab;

	public void Initialize()
	{
		this.objects = new List<GameObject>(this.cacheSize);
		for (int i = 0; i < this.cacheSize; i++)
		{
			this.objects.Add(UnityEngine.Object.Instantiate(this.prefab));
			this.objects[i].SetActiveRecursively(false);
			this.objects[i].name += i;
		}
	}

	public GameObject GetNextObjectInCache()
	{
		GameObject gameObject = null;
		for (int i = 0; i < this.cacheSize; i++)
		{
			gameObject = this.objects[this.cacheIndex];
			if (!gameObject.active)
			{
				break;
			}
			this.cacheIndex = (this.cacheIndex + 1) % this.cacheSize;
		}
		if (gameObject.active)
		{
			GameObject newObject = UnityEngine.Object.Instantiate(this.prefab);
			this.objects.Add(newObject);
			int index = this.objects.FindIndex((GameObject c) => c.Equals(newObject));
			this.objects[index].name += index;
			this.cacheSize++;
			Spawner.spawner.activeCachedObjects[newObject] = false;
			return newObject;
		}
		// This advances past the returned slot. For example, with cacheSize 3 and cacheIndex 1, if
		// slot 1 is active and slot 2 inactive, slot 2 is returned and cacheIndex ends at 0.
		this.cacheIndex = (this.cacheIndex + 1) % this.cacheSize;
		return gameObject;
	}
}
