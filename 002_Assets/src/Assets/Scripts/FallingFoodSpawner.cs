/*
 * Drops falling food on a timer. After a random wait of 0.5 to 3 seconds, it spawns the prefab
 * through Spawner at a random x from -240 to 239, y 500 and z 1900, and parents it under
 * _foodGroup. It then reruns Start to pick the next wait and restart the timer.
 */
using System;
using UnityEngine;

public class FallingFoodSpawner : MonoBehaviour
{
	[SerializeField]
	private GameObject _fallingFoodPrefab;
	[SerializeField]
	private GameObject _foodGroup;
	private float _interval;
	private float _lastTime;

	private void Start()
	{
		this._interval = UnityEngine.Random.Range(0.5f, 3f);
		this._lastTime = Time.time;
	}

	private void Update()
	{
		if (Time.time - this._lastTime >= this._interval)
		{
			GameObject fallingFood = Spawner.Spawn(this._fallingFoodPrefab, new Vector3(UnityEngine.Random.Range(-240, 240), 500f, 1900f), Quaternion.identity);
			fallingFood.transform.parent = this._foodGroup.transform;
			this.Start();
		}
	}
}
