/*
 * Hands its own GameObject to Spawner.Destroy when DestoryObject is invoked.
 */
using UnityEngine;

public class Destroy : MonoBehaviour {

	public void DestoryObject()
	{
		Spawner.Destroy(gameObject);
	}
}
