/*
 * Level-select icon that shows a level number, up to three stars and an unlocked or locked look,
 * using sprites looked up by name in an atlas. Pressing an unlocked icon stores the global level
 * index in Stats and loads a scene. Pressing a locked one opens a purchase confirmation shared by
 * all icons; confirming with enough money charges 100 and unlocks the level through Stats.
 * SetLevelNumber must run before any press, because the index and the unlock slot are derived from
 * it.
 */
using UnityEngine;

public class LevelIcon : MonoBehaviour
{

    [SerializeField]
    private exAtlas _atlas;
    [SerializeField]
    private exSprite _bg;
    [SerializeField]
    private SpriteButton _button;
    [SerializeField]
    private exSpriteFont _labelLevelNumber;
    private int _levelNumber;
    [SerializeField]
    private GameObject _loadingScreenPrefab;
    [SerializeField]
    private exSprite _sprite;
    private int _starCount;
    [SerializeField]
    private exSprite[] _stars;
    private bool _isActive = true;

    private bool popup;

    public GameObject _popupPrefab;

    public bool isActive
    {
        get
        {
            return _isActive;
        }
        // The button stays enabled even when locked, so a press still reaches _button_onUp and can
        // offer the purchase. Locking also hides the background and the stars.
        set
        {
            if (value)
            {
                _button._normalFrame = "icon_main";
                _button._pressedFrame = "icon_hover";
            }
            else
            {
                _button._normalFrame = _button._pressedFrame = "icon_disabled";
            }

            SetStarTexture(_sprite, value ? "icon_main" : "icon_disabled");
            _button.enabled = true;
            _bg.enabled = value;

            foreach (exSprite s in _stars)
            {
                s.enabled = value;
            }

            _isActive = value;
        }
    }

    /// <summary>
    /// Static, so every icon reuses one confirmation popup; it is created on the first locked
    /// press.
    /// </summary>
    public static Confirm confirm = null;

    public int starCount
    {
        get
        {
            return _starCount;
        }
        // Resets all three stars to empty, then fills the first value of them; for example, 2
        // fills stars 0 and 1. This expects a value from 0 to 3 and at least three star sprites.
        set
        {
            _starCount = value;

            for (int i = 0; i < 3; i++)
                SetStarTexture(_stars[i], "little_star_empty");

            for (int i = 0; i < value; i++)
                SetStarTexture(_stars[i], "little_star_full");
        }
    }

    private void Start()
    {
        _button.onUp += _button_onUp;
    }

    private void _button_onUp()
    {
        if (!_isActive)
        {
            if (confirm == null)
            {
                GameObject go = (GameObject)Instantiate(Resources.Load("popupConfirmLevel"));
                confirm = go.GetComponent<Confirm>();
            }

            confirm.LblPrice = 100.ToString();
            confirm.Show();
            // Subscribes on each locked press; confirm_Bought unsubscribes after the answer, so
            // each answer is handled once.
            confirm.Bought += confirm_Bought;
        }
        else
        {
            // Zones hold 16 levels each; for example, zone 2, level 5 gives index 2 × 16 + 5 - 1 =
            // 36.
            Stats.instance.currentLevel = (Stats.instance.currentZoneNumber * 16) + _levelNumber - 1;

            // Level 1 goes through the comix scene. The other levels load test directly, or
            // through a loading screen that receives the scene name.
            if (_levelNumber == 1)
            {
                Application.LoadLevel("comix");
                Resources.UnloadUnusedAssets();
            }
            else
                if (_loadingScreenPrefab == null)
                {
                    Application.LoadLevelAsync("test");
                    Resources.UnloadUnusedAssets();
                }
                else
                {
                    LoadingScreen l = Instantiate<GameObject>(_loadingScreenPrefab).GetComponent<LoadingScreen>();
                    l.levelName = "test";
                    Resources.UnloadUnusedAssets();
                }
        }
    }

    /// <summary>
    /// Whether the player cancels, lacks money or buys, the handler always detaches itself. With
    /// fewer than 100 coins, the popup prefab is shown at z -600 instead of buying.
    /// </summary>
    private void confirm_Bought(bool confirmed)
    {
        if (confirmed == true)
        {
            if (Stats.instance.GetMoney() - 100 < 0)
            {
                popup = (bool)Instantiate(_popupPrefab, new Vector3(0, 0, -600), Quaternion.identity);
                confirm.Bought -= confirm_Bought;
                return;
            }

            BuyLevel();
        }

        confirm.Bought -= confirm_Bought;
    }

    /// <summary>
    /// Passes -100 to SetMoney, then unlocks slot _levelNumber - 2 in the current zone (level 5
    /// uses slot 3). Setting isActive refreshes the visuals.
    /// </summary>
    private void BuyLevel()
    {
        Stats.instance.SetMoney(-100);
        Stats.instance.BuyLevelActive(Stats.instance.currentZoneNumber, _levelNumber - 2);
        isActive = true;
    }

    public void SetLevelNumber(int n)
    {
        _levelNumber = n;
        _labelLevelNumber.text = n.ToString();
    }

    /// <summary>
    /// Names missing from the atlas return -1, and the sprite is left unchanged.
    /// </summary>
    private void SetStarTexture(exSprite sprite, string texture)
    {
        int index = _atlas.GetIndexByName(texture);
        
        if (index != -1)
            sprite.SetSprite(_atlas, index);
    }
}
