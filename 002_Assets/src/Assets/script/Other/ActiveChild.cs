/*
 * Activates the first child object whenever this component becomes enabled.
 */
using UnityEngine;

public class ActiveChild : MonoBehaviour {
	void OnEnable () {
		transform.GetChild(0).gameObject.SetActive(true);
	}
}
