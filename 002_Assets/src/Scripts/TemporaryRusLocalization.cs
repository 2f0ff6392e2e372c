using UnityEngine;

public class TemporaryRusLocalization : MonoBehaviour
{
    // Nothing to change: the texts come localised from Stats and the fonts are art.
    public void Awake()
    {
    }
}
