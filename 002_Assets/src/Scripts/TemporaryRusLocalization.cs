using UnityEngine;

public class TemporaryRusLocalization : MonoBehaviour
{
    // Empty: the texts come localised from Stats and the fonts are art.
    public void Awake()
    {
    }
}
