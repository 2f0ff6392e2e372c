/*
 * Holds TapToStart, an empty method that does nothing when called.
 */
using UnityEngine;

public class Logo : MonoBehaviour
{
	private void TapToStart()
	{
	}
}
