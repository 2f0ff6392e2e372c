/*
 * Spawns the hh prefab at the origin through Spawner on each left click.
 */
using UnityEngine;

public class GameTest : MonoBehaviour {
	
	[SerializeField] GameObject hh;
	
	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
            Spawner.Spawn(hh, Vector3.zero, Quaternion.identity);
		}
	}
}
