/*
 * A popup announcing an unlocked zone. It grows to scale 1 and offers two buttons: one closes it;
 * the other sets the zone to "surv" and loads scene "test", either directly or through a
 * loading-screen prefab.
 */
using UnityEngine;
using System.Collections;

public class ZoneUnlocked : MonoBehaviour
{
    public ScaleButton secondZoneBtn;
    public ScaleButton survBtn;

    public GameObject _loadingScreenPrefab;
    // Use this for initialization
    void Start()
    {
        StartCoroutine(Show());
        secondZoneBtn.onUp += new OnButton(secondZoneBtnOnUp);
        survBtn.onUp += new OnButton(survBtnOnUp);
    }

    void secondZoneBtnOnUp()
    {
        Destroy(gameObject);
    }

    void survBtnOnUp()
    {
        Stats.instance.currentZone = "surv";
        if (_loadingScreenPrefab == null)
        {
            Application.LoadLevelAsync("test");
            Resources.UnloadUnusedAssets();
        }
        else
        {
            LoadingScreen loading = Instantiate(_loadingScreenPrefab).GetComponent<LoadingScreen>();
            loading.levelName = "test";
        }

        // Destroyed after the load is started.
        Destroy(gameObject);
    }

    IEnumerator Show()
    {
        Vector3 targetScale = new Vector3(1, 1, 1);
        // Vector3 == tolerates tiny float error, so starting from zero scale, ten 0.1 steps reach
        // (1,1,1).
        while (gameObject.transform.localScale != targetScale)
        {
            gameObject.transform.localScale += new Vector3(0.1f, 0.1f, 0.1f);
            yield return new WaitForSeconds(0.01f);
        }
    }
}
