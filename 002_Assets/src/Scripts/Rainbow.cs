/*
 * Activates its object when StartRainbow is called and destroys it on EndRainbow.
 */
using UnityEngine;

public class Rainbow : MonoBehaviour
{
    private void StartRainbow()
    {
        gameObject.SetActiveRecursively(true);
    }

    private void EndRainbow()
    {
        Destroy(gameObject);
    }
}
