/*
 * End-of-level popup that records a result once and then shows it. Show calls SaveResult only
 * while _isSaved is false, so showing the popup again does not write the result again. A restart
 * clears that flag, so the replay's finish saves in turn. SaveResult sets the survival, win and
 * star fields, and OnEnable reads them to fill the title, score, stars, survival panel and Next
 * button. The buttons restart the level, load the next level or the menu scene, or hide the popup
 * and open the shop.
 */
using System;
using UnityEngine;

public class PopupFinishLevel : PopupCore
{
    /// <summary>
    /// Set in Awake, so it points at the most recently awakened popup.
    /// </summary>
    public static PopupFinishLevel Instance { get; private set; }

    /// <summary>
    /// Raised from SaveResult when a won level is the last of its 16-level zone.
    /// </summary>
    public static event Action zoneFinishedEvent;

    [SerializeField]
    private Game _game;

    [SerializeField]
    private PopupShop _popupShop;

    [SerializeField]
    private ButtonCore _btnRestart;

    [SerializeField]
    private ButtonCore _btnNext;

    [SerializeField]
    private ButtonCore _btnMenu;

    [SerializeField]
    private ButtonCore _btnShop;

    [SerializeField]
    private exSpriteFont _lblTitle;

    [SerializeField]
    private exSpriteFont _lblScore;

    [SerializeField]
    private exAtlas _atlas;

    [SerializeField]
    private exSprite[] _stars;

    [SerializeField]
    private GameObject _survivalPanel;

    [SerializeField]
    private exSpriteFont _lblTime;

    [SerializeField]
    private exSpriteFont _lblCandy;

    [SerializeField]
    private string _winText = "胜利!";

    [SerializeField]
    private string _loseText = "失败!";

    [SerializeField]
    private string _starFull = "star_full";

    [SerializeField]
    private string _starEmpty = "star_empty";

    /// <summary>
    /// Set by Show; Start hides the object only if Show has not already run.
    /// </summary>
    private bool _isShown;
    /// <summary>
    /// Guards SaveResult so each finish writes to Stats and PlayerPrefs only once.
    /// </summary>
    private bool _isSaved;
    private bool _isWin;
    private bool _isSurvival;
    /// <summary>
    /// Set to 0 to 3 by SaveResult; OnEnable fills that many leading star sprites with the full
    /// frame.
    /// </summary>
    private int _starCount;

    private void Awake()
    {
        Instance = this;
        _btnRestart.onUp += BtnRestartOnUp;
        _btnNext.onUp += BtnNextOnUp;
        _btnMenu.onUp += BtnMenuOnUp;
        _btnShop.onUp += GetShop;
    }

    private void Start()
    {
        // the popup stands active in the scene so that Instance is set for the tips; it hides until a level ends
        if (!_isShown)
        {
            gameObject.SetActiveRecursively(false);
        }
    }

    public override void Show()
    {
        _isShown = true;
        // The first Show after a finish saves; any later Show before a restart only redraws the
        // popup.
        if (!_isSaved)
        {
            _isSaved = true;
            SaveResult();
        }
        base.Show();
        // Refreshes the labels after base.Show from the state SaveResult has just set.
        OnEnable();
    }

    /// <summary>
    /// Also runs as Unity's enable message whenever the object becomes active. It rebuilds every
    /// label from the stored fields and recomputes nothing.
    /// </summary>
    public void OnEnable()
    {
        if (_isSurvival)
        {
            _lblTitle.text = Stats.instance.survTxt;
        }
        else
        {
            _lblTitle.text = _isWin ? _winText : _loseText;
        }
        _lblScore.text = _game.score.ToString();

        for (int i = 0; i < _stars.Length; i++)
        {
            SetStarTexture(_stars[i], i < _starCount ? _starFull : _starEmpty);
        }

        _survivalPanel.SetActive(_isSurvival);
        if (_isSurvival)
        {
            _lblTime.text = Timer.GetLastTime();
            // Adds the two candy totals, so 12 collected and 5 awarded shows "+17".
            _lblCandy.text = "+" + (Game.candyCollect + Game.candyAwarded);
        }

        // currentLevel 15 or 31 hides Next, while 14 shows it; a loss or a survival run hides it
        // too.
        _btnNext.gameObject.SetActive(_isWin && Stats.instance.currentLevel % 16 != 15);   // a zone's end leads on through the map
    }

    private void SaveResult()
    {
        Stats stats = Stats.instance;
        int score = _game.score;

        // A survival run is never a win, so the title takes survTxt instead of the win or lose
        // text.
        _isSurvival = stats.currentZone == "surv";
        _isWin = !_isSurvival && _game.isLevelFinished;
        _starCount = 0;

        if (_isSurvival)
        {
            int zone = stats.currentZoneNumber;
            int time = Timer.GetLastTimeInt();
            // Keeps only the longest time; an equal time is not written again.
            if (time > stats.GetHighTimeForScore())
            {
                stats.SetHighTimeForScore(time);
            }
            // Per-zone best score under the key "ScoreSurv" plus the zone number; lower scores
            // leave it unchanged.
            if (score > PlayerPrefs.GetInt("ScoreSurv" + zone, 0))
            {
                PlayerPrefs.SetInt("ScoreSurv" + zone, score);
            }
            // A time of 420 or more gives 3 stars, 300 to 419 gives 2, 180 to 299 gives 1, and
            // less gives 0. For example, 330 gives 2.
            _starCount = time >= 7 * 60 ? 3 : time >= 5 * 60 ? 2 : time >= 3 * 60 ? 1 : 0;
            // Stores the star count only when it beats the zone's saved count.
            if (_starCount > PlayerPrefs.GetInt("SurvStar" + zone, 0))
            {
                PlayerPrefs.SetInt("SurvStar" + zone, _starCount);
            }
            PlayerPrefs.Save();
        }
        else if (_isWin)
        {
            int level = stats.currentLevel;
            // The bar is split into thirds of MAX_SCORE. With MAX_SCORE 90, a bar of 60 or more
            // gives 3 stars, 30 to 59 gives 2, and anything lower gives 1. A win always earns at
            // least one star.
            if (Game.CurrentBar >= Game.MAX_SCORE * 2f / 3f)
                _starCount = 3;
            else if (Game.CurrentBar >= Game.MAX_SCORE / 3f)
                _starCount = 2;
            else
                _starCount = 1;

            stats.SetStarsForLeve(level, _starCount);
            // Keeps the best score per level under the key "Score" plus the level number.
            if (score > PlayerPrefs.GetInt("Score" + level, 0))
            {
                PlayerPrefs.SetInt("Score" + level, score);
            }
            PlayerPrefs.Save();

            // Level 15 or 31 ends a zone: it unlocks survival, sets and saves buyZone2, and raises
            // zoneFinishedEvent instead of unlocking a next level.
            if (level % 16 == 15)
            {
                stats.SetSurvActive();
                stats.buyZone2 = true;
                PlayerPrefs.SetInt("buyZone2", 1);
                PlayerPrefs.Save();
                if (zoneFinishedEvent != null)
                {
                    zoneFinishedEvent();
                }
            }
            else
            {
                stats.SetNextLevelActive();
            }

            // Runs after every win so that completion and all-stars checks see the stars just
            // stored.
            stats.CheckForAllCOmplete();
            stats.CheckForAllStars();
        }
    }

    private void SetStarTexture(exSprite sprite, string texture)
    {
        // A frame name missing from the atlas leaves the sprite as it was.
        int index = _atlas.GetIndexByName(texture);
        if (index != -1)
        {
            sprite.SetSprite(_atlas, index);
        }
    }

    private void BtnRestartOnUp()
    {
        // Clearing the flag lets the replay's finish be saved when Show runs next.
        _isSaved = false;
        Hide();
        _game.RestartLevel();
    }

    private void BtnNextOnUp()
    {
        // Moves to the next level index and reloads the "test" scene, which reads it.
        Stats.instance.currentLevel++;
        Application.LoadLevel("test");
    }

    private void BtnMenuOnUp()
    {
        // NewMenu.Awake reads this flag to open the level map instead of the main menu.
        Stats.instance.chooseMenuOrLevels = true;
        Application.LoadLevel("menu");
    }

    private void HideForShop()
    {
        // Deactivates directly and does not go through Hide before handing over to the shop.
        gameObject.SetActiveRecursively(false);
        _popupShop.ShowShop();
    }

    public void GetShop()
    {
        HideForShop();
        _popupShop.BtnShopOnUp();
    }

    public void GetUpdates()
    {
        // Opens the shop through GetShop first, then calls BtnUpdatesOnUp on it.
        GetShop();
        _popupShop.BtnUpdatesOnUp();
    }

    public void GetAchievements()
    {
        HideForShop();
        _popupShop.AchBtnOnUp();
    }
}
