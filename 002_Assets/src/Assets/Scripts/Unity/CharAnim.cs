/*
 * Turns the assigned foreground object and all its children on or off together.
 */
using UnityEngine;

public class CharAnim : MonoBehaviour
{
    [SerializeField]
    private GameObject _foreground;

    private void ShowFg(bool show)
    {
        _foreground.SetActiveRecursively(show);
    }
}
