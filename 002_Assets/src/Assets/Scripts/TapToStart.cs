/*
 * Plays the assigned clip by name on this object's Animation component when it starts.
 */
using UnityEngine;

public class TapToStart : MonoBehaviour
{
	[SerializeField]
	private AnimationClip _animation;

	private void Start()
	{
		base.GetComponent<Animation>().Play(this._animation.name);
	}
}
