/*
 * Survival-mode button with a row of stars and an active flag, both set from outside. When active,
 * a press sets the zone to "surv" and loads the "test" scene. It loads either directly or through
 * a spawned LoadingScreen, then unloads unused assets. Setting IsActive to false deactivates the
 * whole object.
 */
using UnityEngine;

public class survButton : MonoBehaviour
{
    [SerializeField]
    private exAtlas _atlas;
    [SerializeField]
    private exSprite[] _stars;
    [SerializeField]
    private GameObject _loadingScreenPrefab;

    private bool _isActive;
    private int _starCount;

    public bool IsActive
    {
        get { return _isActive; }
        set
        {
            _isActive = value;
            if (!value)
                gameObject.SetActiveRecursively(false);
        }
    }

    public int starCount
    {
        get { return _starCount; }
        set
        {
            // Clamped to the number of stars: with 3 stars, 5 becomes 3 and -1 becomes 0.
            _starCount = Mathf.Clamp(value, 0, _stars.Length);

            for (int i = 0; i < _stars.Length; i++)
                SetStarTexture(_stars[i], i < _starCount ? "little_star_full" : "little_star_empty");
        }
    }

    private void Start()
    {
        GetComponent<SpriteButton>().onUp += button_onUp;
    }

    private void button_onUp()
    {
        // Presses on an inactive button do nothing.
        if (!_isActive)
            return;

        Stats.instance.currentZone = "surv";

        if (_loadingScreenPrefab == null)
        {
            Application.LoadLevelAsync("test");
        }
        else
        {
            // levelName is set right after Instantiate, before the LoadingScreen's Start reads it
            // and starts the load.
            LoadingScreen loading = Instantiate(_loadingScreenPrefab).GetComponent<LoadingScreen>();
            loading.levelName = "test";
        }
        Resources.UnloadUnusedAssets();
    }

    private void SetStarTexture(exSprite sprite, string texture)
    {
        int index = _atlas.GetIndexByName(texture);

        if (index != -1)
            sprite.SetSprite(_atlas, index);
    }
}
