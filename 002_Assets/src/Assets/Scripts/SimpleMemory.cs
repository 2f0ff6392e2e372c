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
			this.objects.Add((GameObject)UnityEngine.Object.Instantiate(this.prefab));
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
			GameObject gameObject2 = (GameObject)UnityEngine.Object.Instantiate(this.prefab);
			this.objects.Add(gameObject2);
			int num = this.objects.FindIndex((GameObject c) => c.Equals(gameObject2));
			this.objects[num].name += num;
			this.cacheSize++;
			Spawner.spawner.activeCachedObjects[gameObject2] = false;
			return gameObject2;
		}
		this.cacheIndex = (this.cacheIndex + 1) % this.cacheSize;
		return gameObject;
	}
}
