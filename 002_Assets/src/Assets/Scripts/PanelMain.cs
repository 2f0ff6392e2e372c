/*
 * Calling AnimCallback plays the "char" clip on this object's Animation component.
 */
using UnityEngine;

public class PanelMain : MonoBehaviour
{
	private void AnimCallback()
	{
		base.GetComponent<Animation>().Play("char");
	}
}
