/*
 * Starts loading the scene named levelName asynchronously when it starts.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
    public string levelName;

    private void Start()
    {
        Application.LoadLevelAsync(levelName);
    }
}
