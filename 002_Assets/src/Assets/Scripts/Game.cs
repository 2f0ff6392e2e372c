/*
 * Runs one round of a falling-food catching game. Awake and Start read the current level's
 * settings from Stats and prepare the character. The target popup's hide event leads to
 * StartLevel, which places the task widgets and starts cor_Start; that coroutine counts down and
 * then spawns food in a loop while _isRunning is set. Each Update checks every tracked food item
 * against the character's position and applies score, bar, combo, task, candy and bonus effects.
 * It also tests the win and loss conditions, which end in FinishLevel and cor_Finish. Static
 * fields such as taskList, CurrentBar, MAX_SCORE and the candy counters are shared with other
 * classes, and most coroutines are started and stopped by their string names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class Game : MonoBehaviour
{
    /// <summary>
    /// Update copies this value into Time.timeScale on every frame while useTimeScale is set, which
    /// overrides the changes made by cor_slow and cor_Start.
    /// </summary>
    [SerializeField] private float timeScaleTMP = 1.0f;
    [SerializeField] private bool useTimeScale = false;

    /// <summary>
    /// When true, Start overwrites the level flags, MAX_SCORE and ROUND_TIME with the values from
    /// Stats.instance.levelsConfig at the current level; when false, the values set in the
    /// inspector are kept.
    /// </summary>
    [SerializeField] private bool LoadSettings = true;
    [SerializeField] private static int levelcount;
    /// <summary>
    /// Update compares this limit with GameController._currentTime, and cor_Water uses it as the
    /// length of the water rise. Start turns a configured 0 into 999999 seconds.
    /// </summary>
    [SerializeField] internal float ROUND_TIME = 60f;
	
	
	/// <summary>
	/// Upper clamp for CurrentBar and the scale for the bar penalties from bombs and the hand.
	/// Start replaces it with the level's taskItemCount, and cor_Start sets it to 20 in survival.
	/// </summary>
	public static int MAX_SCORE = 100;
    public static bool _isHand = false;
    /// <summary>
    /// Shared list of task widgets. PlaceMenuTask fills it, DestroyTasks clears it, and Update
    /// treats the level as won once every entry reports IsFinished.
    /// </summary>
    public static List<Task> taskList = new List<Task>();
    /// <summary>
    /// candyCollect counts candy items caught in this round, and candyAwarded sums the milestone
    /// awards from CheckSurv. cor_Start resets both in survival.
    /// </summary>
    public static int candyCollect = 0;
    public static int candyAwarded = 0;

    /// <summary>
    /// A good item caught within this many seconds of the previous good catch raises the combo; a
    /// later catch resets it to 1.
    /// </summary>
    private const float COMBO_TIME = 3.0f;
    /// <summary>
    /// Backing field for CurrentBar. Lines that assign it directly (the bomb branch and cor_Start)
    /// bypass the property's clamp.
    /// </summary>
    private static float _currentBar;

    /// <summary>
    /// Tallies of the food types spawned by cor_Start's loop, reset to zero at each start.
    /// </summary>
    private int BAD, GOOD;
    private int _combo = 1;
    /// <summary>
    /// Transforms of the food currently in flight. CheckTip and cor_Tutorial add to it, and it
    /// shrinks when an item is caught or its onDestroyed event fires.
    /// </summary>
    private List<Transform> _foodList = new List<Transform>();

    private GameObject _achievment;
    [SerializeField] private AnimationCurve _animCurve;
    [SerializeField] private GameObject _arrowControl;
    [SerializeField] private Transform _cheburek;
    [SerializeField] private exSprite _cheburekBody;
    [SerializeField] private Transform _cheburekEyes;
    [SerializeField] private Vector3 _cheburekEyesEndPos = new Vector3(0, 0, -12);
    [SerializeField] private Vector3 _cheburekEyesStartPos;
    [SerializeField] private Cheburek _cheburekPlayer;
    [SerializeField] private exSprite _countdown;
    [SerializeField] private exAtlas _countdownAtlas;

    [SerializeField] private GameObject _flyingFoodPrefab;

    [SerializeField] private GameObject _foodBack;
    [SerializeField] private Transform _hand;
    [SerializeField] private exAtlas _handAtlas;
    [SerializeField] private GameObject _handPrefab;
    [SerializeField] private GameObject _chaikaPrefab;
    /// <summary>
    /// Gates Update's catch logic, the spawn loop in cor_Start and the loop in cor_Hand_Control.
    /// cor_Finish and cor_Water_End clear it.
    /// </summary>
    private bool _isRunning;
    [SerializeField] private bool _isSurvival = true;
    /// <summary>
    /// Tilt value that last triggered a rain correction, used as the baseline for LateUpdate's 0.05
    /// threshold.
    /// </summary>
    private float _lastAcceleration;
    /// <summary>
    /// Time.time of the last good catch, compared with COMBO_TIME.
    /// </summary>
    private float _lastComboTime;
    [SerializeField] private GameObject _mouthFg;
    private int _nBadFood;
    private int _nGoodFood;
    private int _nMaxCombo = 1;
    private int _nTaskFood;
    [SerializeField] private exSpriteAnimation _openMouth;
    /// <summary>
    /// The spawn loop makes new items stars while _pillEffectStar is set and bombs while
    /// _pillEffectBomb is set; cor_PillEffect drives both flags.
    /// </summary>
    private bool _pillEffectBomb;
    private bool _pillEffectStar;

    [SerializeField] private PopupCore _popupTarget;
    [SerializeField] private Transform _rain;
    private int _score;
    [SerializeField] private GameObject _scorePrefab;
    [SerializeField] private float _spawnDelay = 1f;
    [SerializeField] private exAtlas _starAtlas;
    [SerializeField] private exSprite[] _stars;
    [SerializeField] private Task _taskMenuPrefab;
    /// <summary>
    /// Set by cor_Tutorial and cleared by cor_Start. While set, points, task counting and the
    /// time-out and empty-bar checks are skipped.
    /// </summary>
    private bool _tutorial;
    [SerializeField] private Transform _water;


    /// <summary>
    /// Achievements from Stats. Awake subscribes to each one and OnDestroy unsubscribes.
    /// </summary>
    private Dictionary<string, Achivment> achivDic;
    /// <summary>
    /// Counts consecutive bad catches. It resets on a good catch, at the fifth bad catch in a row,
    /// and in cor_Start.
    /// </summary>
    private int badCombo = 0;
    private GameObject bubble;
    private int counterFood;
    [SerializeField] private bool immortal = false;
    /// <summary>
    /// True during cor_umbrella's 10 seconds. In that time, bad food within 200 units is destroyed
    /// before it can be caught.
    /// </summary>
    private bool inHat;
    [SerializeField] private PopupPause pauseMenu;
    /// <summary>
    /// Length of cor_light's loop. A second light pickup while the shine exists adds 15 to it.
    /// </summary>
    private float shineTime;
    /// <summary>
    /// Pressing the W key sets this, and the next running Update then finishes the level as won.
    /// </summary>
    [SerializeField] private bool winLevel;
    [SerializeField] public bool withEggLevel;
    [SerializeField] private bool withHandLevel;
    [SerializeField] private bool withWaterLevel;
    /// <summary>
    /// While the bubble is up, caught UPDATE items other than life only decrement their count and
    /// start no coroutine.
    /// </summary>
    private bool _isInBubble;
    private bool test;
    private float timer;
    public static int couter = 0;
    /// <summary>
    /// cor_SurvCandy resets this and passes it by ref to CheckSurv as the index of the next candy
    /// milestone.
    /// </summary>
    public static int counter = 0;
    private float timeScaleNow = 1;

    /// <summary>
    /// True while the hand has grabbed the character. cor_Hand and cor_Finish reset it.
    /// </summary>
    public static bool isHandHolding { get; set; }

    public int combo
    {
        get { return _combo; }
    }

    public int score
    {
        get { return _score; }
    }

    public int nGoodFood
    {
        get { return _nGoodFood; }
    }

    public int nBadFood
    {
        get { return _nBadFood; }
    }

    public int nMaxCombo
    {
        get { return _nMaxCombo; }
    }

    public int nTaskFood
    {
        get { return _nTaskFood; }
    }

    /// <summary>
    /// Set to true before FinishLevel on a win and to false on a loss or restart, so it reports the
    /// outcome when cor_Finish raises onFinishedLevel.
    /// </summary>
    public bool isLevelFinished { get; private set; }

    /// <summary>
    /// Clamps to the range [0, MAX_SCORE]. With MAX_SCORE 20, setting 25 stores 20 and setting -3
    /// stores 0.
    /// </summary>
    public static float CurrentBar { get { return _currentBar; } set { if (value > MAX_SCORE) _currentBar = MAX_SCORE; else if (value < 0.0f) _currentBar = 0.0f; else _currentBar = value; } }
#region handlers
    /// <summary>
    /// Public events wrap private ones that are invoked directly without a null check, so each must
    /// have a subscriber before Update, SetScore, cor_Start or cor_Finish raises it.
    /// </summary>
    public event Action<int, float> onScoreChanging
    {
        add { _onScoreChanging += value; }
        remove { _onScoreChanging -= value; }
    }

    public event Action<int> onScoreLabelChanging
    {
        add { _onScoreLabelChanging += value; }
        remove { _onScoreLabelChanging -= value; }
    }

    public event Action<int> onCombo
    {
        add { _onCombo += value; }
        remove { _onCombo -= value; }
    }

    public event Action onStartingLevel
    {
        add { _onStartingLevel += value; }
        remove { _onStartingLevel -= value; }
    }

    public event Action<bool> onFinishedLevel
    {
        add { _onFinishedLevel += value; }
        remove { _onFinishedLevel -= value; }
    }

    private event Action<int, float> _onScoreChanging;

    private event Action<int> _onScoreLabelChanging;

    private event Action<int> _onCombo;

    private event Action _onStartingLevel;

    private event Action<bool> _onFinishedLevel;

    #endregion

    /// <summary>
    /// In the survival zone, the last entry of levelsConfig becomes the current level, so Start
    /// loads its settings.
    /// </summary>
    private void Awake()
    {
        AudioPlayer.instance.PlayMusic("level_track");

        if (Stats.instance.currentZone == "surv")
        {
            _isSurvival = true;
            Stats.instance.currentLevel = Stats.instance.levelsConfig.Length - 1;
        }

        Time.timeScale = 1;
        _cheburekEyesStartPos = _cheburekEyes.localPosition;
        // A sleep timeout of -1 keeps the screen from dimming during play.
        Screen.sleepTimeout = -1;

        // The on-screen arrows are shown only when the saved "Controls" preference is nonzero; a
        // missing key reads as 0 and hides them.
        _arrowControl.SetActiveRecursively(PlayerPrefs.GetInt("Controls") != 0);
        pauseMenu.closePauseMenu += PauseMenuClosePauseMenu;
        _cheburekPlayer.onMagic += CheburekPlayerOnMagic;
        _popupTarget.onHided += PopupTargetOnHided;
        // Each achievement's GotAchivment event leads to ItemGotAchivment, which shows a banner
        // through cor_GetAchivment.
        achivDic = Stats.instance.GetAchivments();
        foreach (var a in achivDic.Values)
        {
            a.GotAchivment += ItemGotAchivment;
        }
    }

    private void Start()
    {
        // The level index is captured once here, and every settings read below uses it.
        levelcount = Stats.instance.currentLevel;

        if (Stats.instance._firstLaunch)
        {
            Stats.instance._firstLaunch = false;
        }

        if (LoadSettings)
        {
            withEggLevel = Stats.instance.levelsConfig[levelcount].withEgg;
            withWaterLevel = Stats.instance.levelsConfig[levelcount].withWater;
            withHandLevel = Stats.instance.levelsConfig[levelcount].withHand;
            MAX_SCORE = Stats.instance.levelsConfig[levelcount].taskItemCount;
            ROUND_TIME = Stats.instance.levelsConfig[levelcount].roundTime;
            if (ROUND_TIME == 0)
            {
                ROUND_TIME = 999999.0f;
            }
        }

        // Without the egg, the character is shown at full size at once, and the round waits for
        // the target popup. With the egg, an egg prefab is loaded, its onStartingLevel event leads
        // to EggOnStartingLevel and the tutorial, and tip t7 appears after 1.4 seconds.
        if (!withEggLevel)
        {
            _cheburekBody.width = 330;
            _cheburekBody.height = 400;
            _cheburekEyes.localPosition = _cheburekEyesEndPos;
            _cheburekPlayer.Show(true);
        }
        else
        {
            // Because of the as-cast, a resource that is missing or not a GameObject leaves obj
            // null, and no egg handler is attached.
            GameObject obj = Instantiate(Resources.Load("egg")) as GameObject;
            if (obj != null)
            {
                EggBreaker ebreaker = obj.GetComponent<EggBreaker>();
                ebreaker.onStartingLevel += EggOnStartingLevel;
            }

            StartCoroutine(cor_Tip(TipType.t7));
        }
    }

    private void LateUpdate()
    {
        // On iPhone and Android the device tilt is read with its x axis negated; on other
        // platforms the Horizontal input axis stands in for it.
        float acceleration = 0;
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.Android)
            acceleration = -Input.acceleration.x;
        else
            acceleration = Input.GetAxis("Horizontal");

        // Only a change larger than 0.05 restarts the rain rotation. Moving from 0.10 to 0.14 is
        // ignored, while moving from 0.10 to 0.20 rotates the rain toward 20 degrees.
        if (acceleration != _lastAcceleration && Mathf.Abs(acceleration - _lastAcceleration) > 0.05f)
        {
            if (acceleration != _lastAcceleration)
                _lastAcceleration = acceleration;

            if (withWaterLevel && !withEggLevel)
            {
                // The running rotation is stopped by name before a new one starts, so only one
                // cor_CorrectRain drives _rain and _water at a time.
                StopCoroutine("cor_CorrectRain");
                if (_rain)
                    StartCoroutine("cor_CorrectRain", _lastAcceleration);
            }
        }

        if (!_isRunning)
            return;
    }

    private void Update()
    {
        if (useTimeScale)
        {
            Time.timeScale = timeScaleTMP;
        }
        if (Input.GetKeyUp(KeyCode.W))
            winLevel = true;

        if (!_isRunning)
            return;
       
        // Arrow visibility follows Stats on every frame while the round runs.
        _arrowControl.active = Stats.instance.enableArrowControl;
        Vector3 pos = _cheburek.position;
        // Caught items are collected here and removed after the loop, because removing them from
        // _foodList inside the foreach would break the enumeration.
        List<Transform> clear = new List<Transform>();
        // Point changes accumulate in tmpScore, so the label event fires at most once per frame,
        // after clamping.
        int tmpScore = _score;

        // Water and rain are loaded again if both references are empty during a water level, for
        // example after cor_Finish has destroyed them.
        if (withWaterLevel && _water == null && _rain == null)
        {
            _water = ((GameObject) Instantiate(Resources.Load("water_level"))).transform;
            _rain = ((GameObject) Instantiate(Resources.Load("water_drops"))).transform;
        }

        // Catching happens only while the character is unblocked, active and enabled; cor_Hand
        // disables it during a grab, and cor_life disables it while blinking.
        if (!Cheburek.Instance.isBlock && Cheburek.Instance.isActive && Cheburek.Instance.enabled)
        {
            foreach (var food in _foodList)
            {
                // With the umbrella bubble up, bad food is destroyed within 200 units, before it
                // reaches the 75-unit catch radius, and continue skips the catch.
                if (inHat)
                {
                    FlyingFood flyingFood = food.GetComponent<FlyingFood>();

                    if (flyingFood.foodType == FoodType.BAD)
                    {
                        if (Vector3.Distance(pos, food.position) <= 200)
                        {
                            flyingFood.Destroy();
                            continue;
                        }
                    }
                }

                // An item is caught when it comes within 75 units of the character.
                if (Vector3.Distance(pos, food.position) <= 75)
                {
                    clear.Add(food);

                    FlyingFood flyingFood = food.GetComponent<FlyingFood>();
                    Stats.instance.CheckForAchivments(flyingFood);
                    switch (flyingFood.foodType)
                    {
                        case FoodType.GOOD:
                            badCombo = 0;
                            // A good catch passes +1 as the items value to score listeners, and
                            // the score argument is the current score, unchanged.
                            SetScore(_score, 1f);
                            _cheburekPlayer.Spit();
                            _nGoodFood++;
                            Cheburek.Instance.SwallowBad();

                            if (!_tutorial)
                            {
                                bool isTask = false;
                                // Every task whose item name appears in the food's name is
                                // decremented, so one catch can advance more than one task.
                                foreach (var task in taskList)
                                {
                                    if (food.name.Contains(task.TaskItemName))
                                    {
                                        AudioPlayer.instance.PlaySound(Sound.COMBO);
                                        task.Count--;
                                        task.CheckTask();
                                        isTask = true;
                                    }
                                }

                                if (!isTask)
                                    AudioPlayer.instance.PlaySound(Sound.GOOD_FOOD);
                            }

                            if (food.name.Contains("candy"))
                            {
                                Stats.instance.SetMoney(1);
                                candyCollect++;
                            }

                            if (food.name.Contains("Med"))
                                StartPillEffect();

                            // Combo example: good catches at 10.0 s and 12.5 s give combo 2 and
                            // 200 points; a next catch at 16.0 s is 3.5 s later and resets the
                            // combo to 1, worth 100 points.
                            if (Time.time - _lastComboTime <= COMBO_TIME)
                            {
                                _combo++;
                                Stats.instance.CheckForCombo(_combo);
                                if (_combo > _nMaxCombo)
                                    _nMaxCombo = _combo;

                                // The combo event fires only once the combo exceeds 1, so a reset
                                // on a good catch is not announced here.
                                if (_combo > 1)
                                    _onCombo(_combo);
                            }
                            else
                            {
                                _combo = 1;
                            }

                            _lastComboTime = Time.time;
                            if (!_tutorial)
                            {
                                tmpScore += 100 * (_combo > 0 ? _combo : 1);
                                ShowScore(100 * (_combo > 0 ? _combo : 1));
                            }
                            break;
                        // Every fifth bad catch in a row plays the special sound instead of the
                        // bomb or bad-food sound and resets the run.
                        case FoodType.BAD:
                            badCombo++;
                            if (badCombo >= 5)
                            {
                                badCombo = 0;
                                AudioPlayer.instance.PlaySound(Sound.GRAND_PUK);
                            }
                            else if (food.name.Contains("Bomb"))
                                AudioPlayer.instance.PlaySound(Sound.BOMB);
                            else
                                AudioPlayer.instance.PlaySound(Sound.BAD_FOOD);

                            // Outside survival, bad food whose name matches a task also counts
                            // toward that task.
                            if (!_tutorial)
                                if (!_isSurvival)
                                    foreach (var task in taskList)
                                        if (food.name.Contains(task.TaskItemName))
                                        {
                                            AudioPlayer.instance.PlaySound(Sound.COMBO);
                                            task.Count--;
                                            task.CheckTask();
                                        }

                            _combo = 1;
                            _onCombo(_combo);

                            _nBadFood++;
                            // A bomb costs 500 points. If the bar is above 10% of MAX_SCORE, it
                            // loses 20% of MAX_SCORE through SetScore; otherwise it is zeroed
                            // directly. With MAX_SCORE 20, a bar of 5 passes -4, while a bar of
                            // 1.5 becomes 0.
                            if (food.name.Contains("Bomb"))
                            {
                                tmpScore -= 500;
                                if (_currentBar - (0.1f * MAX_SCORE) > 0)
                                    SetScore(_score, -0.2f * MAX_SCORE);
                                else
                                    _currentBar = 0;
                            }
                            else
                            {
                                // Other bad food passes -2 to score listeners and costs 200
                                // points.
                                SetScore(_score, -2f);
                                _cheburekPlayer.Puk();
                                tmpScore -= 200;
                            }
                            Cheburek.Instance.SwallowBad();
                            break;
                        case FoodType.UPDATE:
                            AudioPlayer.instance.PlaySound(Sound.GOOD_FOOD);
                            Cheburek.Instance.SwallowBad();
                            _cheburekPlayer.Spit();
                            // The update holder is the first entry in Stats.instance.updates whose
                            // name appears in the food's name, and its count is decremented.
                            // "life" adds a life; any other name starts the coroutine "cor_" plus
                            // that name, such as cor_umbrella, cor_slow or cor_light.
                            UpdatesHolder updatesHolder =
                                Stats.instance.updates.Find((c) => food.name.Contains(c.name));
                            updatesHolder.Count--;
                            if (updatesHolder.name == "life")
                            {
                                Cheburek.Instance.lives++;
                            }
                            else if (!_isInBubble)
                            {
                                StartCoroutine("cor_" + updatesHolder.name);
                            }
                            break;
                    }

                    flyingFood.Annihilate();
                }
            }
        }
        CalculateMoney();

        // The score is clamped at zero, and the label event fires only when this frame changed the
        // points.
        if (tmpScore != _score)
        {
            if (tmpScore < 0)
                tmpScore = 0;
            _score = tmpScore;
            _onScoreLabelChanging(tmpScore);
        }

        foreach (var t in clear)
        {
            _foodList.Remove(t);
        }

        if (winLevel)
        {
            isLevelFinished = true;
            FinishLevel();
        }

        // Outside survival, the tutorial and immortal mode, the level is won once every task
        // reports IsFinished; Enumerable.All is true for an empty list as well.
        if (!_isSurvival && !_tutorial && !immortal)
        {
            if (taskList.All(c => c.IsFinished))
            {
                isLevelFinished = true;
                FinishLevel();
            }
        }


        // When the round time runs out, cor_Water_End starts unless the "krug" hat is equipped.
        // That coroutine clears _isRunning at once, so later frames return early and it is not
        // started twice.
        if (GameController._currentTime >= ROUND_TIME && !_tutorial)
        {
            if (!immortal)
            {
                if (!Stats.instance.hats.Find(c => c.name == "krug").Equipped)
                    StartCoroutine("cor_Water_End");
            }
        }


        // An empty bar ends the round, unless the life update is bought and a life remains. In
        // that case a life is spent and cor_life runs up to its first yield immediately, calling
        // SetScore with MAX_SCORE.
        if (CurrentBar <= 0 && !_tutorial && !immortal)
        {
            UpdatesHolder life = Stats.instance.updates.Find(c => c.name == "life");
            if (life.isBought && Cheburek.Instance.lives > 0)
            {
                StartCoroutine(cor_life());
                Cheburek.Instance.lives--;
            }
            else
            {
                isLevelFinished = false;
                FinishLevel();
            }
        }
    }

    private void ShowScore(int p)
    {
    }

    private void OnDestroy()
    {
        // Null entries are skipped while handlers are detached from each achievement.
        foreach (var a in achivDic.Values)
        {
            if (a != null)
                a.GotAchivment -= ItemGotAchivment;
        }
    }

    /// <summary>
    /// Shows first-time tips that depend on the level and the food, then registers the spawned item
    /// in _foodList. Every spawn from cor_Start goes through here, so this is the step that makes
    /// an item catchable.
    /// </summary>
    private void CheckTip(GameObject foodGO, FlyingFood food)
    {
        // On level 1 outside survival, the first bad item triggers tips t2 and t3 together, with
        // t3 delayed 4 seconds. Both are marked as shown at once, so neither repeats.
        if (Stats.instance.currentLevel == 1 && !Stats.instance.WasShown(TipType.t2) &&
            food.foodType == FoodType.BAD && !_isSurvival)
            if (!Stats.instance.WasShown(TipType.t3))
            {
                Stats.instance.SetTipShown(TipType.t2);
                StartCoroutine(cor_Tip(TipType.t2));

                Stats.instance.SetTipShown(TipType.t3);
                StartCoroutine(corTipAfterTime(TipType.t3, 4.0f));
            }

        if (Stats.instance.currentZone == "surv" && !Stats.instance.WasShown(TipType.t10) && foodGO.name.Contains("candy"))
        {
            Stats.instance.SetTipShown(TipType.t10);
            StartCoroutine(cor_Tip(TipType.t10));
        }
        

        if (Stats.instance.currentLevel == 4 && !Stats.instance.WasShown(TipType.t9) && food.foodType == FoodType.GOOD && !_isSurvival)
        {
            Stats.instance.SetTipShown(TipType.t9);
            StartCoroutine(cor_Immideat_Tip(TipType.t9));
        }

        _foodList.Add(foodGO.transform);
    }

    /// <summary>
    /// Moves survival through a span of level configs: it starts at 4 + 16 × zone (or 16 in zone 1)
    /// and steps once every 40 seconds up to 15 + 16 × zone. In zone 0 that is 4 to 15 over 440 s;
    /// in zone 1 it is 16 to 31 over 600 s.
    /// </summary>
    private IEnumerator cor_Survival()
    {
        StopCoroutine("cor_SurvCandy");
        StartCoroutine("cor_SurvCandy");

        Stats.instance.currentLevel = 4 + 16 * Stats.instance.currentZoneNumber;
        if (Stats.instance.currentZoneNumber == 1)
        {
            Stats.instance.currentLevel = 16;
        }
        for (int i = Stats.instance.currentLevel, to = 15 + 16 * Stats.instance.currentZoneNumber; i < to; i++)
        {
            yield return new WaitForSeconds(40);
            Stats.instance.currentLevel++;
        }
    }

    /// <summary>
    /// Checks every frame whether the elapsed minutes have passed the next milestone, starting
    /// after 3 minutes, and hands the milestone state to CheckSurv.
    /// </summary>
    private IEnumerator cor_SurvCandy()
    {
        FlyingFood.canCandyFall = 5;
        counter = 0;

        int candyTmp = 0;
        int timeLine = 3;
        while (true)
        {
            if (GameController._currentTime/60 > timeLine)
            {
                CheckSurv(ref counter, ref candyTmp, ref timeLine);
                yield return null;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Awards survival candy at growing milestones, with amounts tripled outside zone 0. In zone 0:
    /// 10 after minute 3, 20 after minute 5, 30 after minute 7, 40 after minute 10. Ten more follow
    /// one minute apart, each 10 larger (50 up to 140 after minute 20). After that, counter is 14
    /// and the method returns without awarding.
    /// </summary>
    private void CheckSurv(ref int counter, ref int candyTmp,ref int timeLine)
    {
        int koeff = Stats.instance.currentZoneNumber == 0 ? 1 : 3;
        #region candy time lines

        // counter and timeLine are ref parameters, so the increments here advance cor_SurvCandy's
        // locals and the static counter it passes in.
        switch (counter)
        {
            case 0:
                counter++;
                candyTmp = 10*koeff;
                GetSurvCandy(candyTmp, timeLine);
                timeLine += 2;
                FlyingFood.canCandyFall = 5;
                break;
            case 1:
                counter++;
                candyTmp = 20*koeff;
                GetSurvCandy(candyTmp, timeLine);
                timeLine += 2;
                FlyingFood.canCandyFall += 8;
                break;
            case 2:
                counter++;
                candyTmp = 30*koeff;
                GetSurvCandy(candyTmp, timeLine);
                timeLine += 3;
                FlyingFood.canCandyFall += 7;
                break;
            case 3:
                counter++;
                candyTmp = 40*koeff;
                GetSurvCandy(candyTmp, timeLine);
                timeLine += 1;
                FlyingFood.canCandyFall += 15;
                break;
            default:
                // Milestones past the fourth add 10 × koeff to the previous award; once counter
                // passes 13, the return skips the candyAwarded update.
                if (counter > 3 && counter <= 13)
                {
                    counter++;
                    candyTmp += 10*koeff;
                    GetSurvCandy(candyTmp, timeLine);
                    timeLine += 1;
                    FlyingFood.canCandyFall += 15;
                }
                else
                    return;
                break;
        }
        // The running total includes each amount handed to GetSurvCandy.
        candyAwarded += candyTmp;
        #endregion
    }

    /// <summary>
    /// Spawns the candy notice from Resources and passes it the amount and the minute mark of the
    /// milestone.
    /// </summary>
    private void GetSurvCandy(int candyTmp, int time)
    {
        GameObject obj = ((GameObject)Instantiate(Resources.Load("getcandy")));

        obj.GetComponent<GetCandy>().SetCandyAndTime(candyTmp,time);
    }

    /// <summary>
    /// Turns rain and water together toward an angle of tilt × 100 degrees about z over 0.5
    /// seconds; a tilt of 0.3 aims at 30 degrees. Both slerp from the rain's starting rotation.
    /// </summary>
    private IEnumerator cor_CorrectRain(float acceleration)
    {
        float duration = 0.5f;
        float t = 0.0f;
        float currentTime = 0.0f;
        Quaternion from = _rain.rotation;
        Quaternion to = Quaternion.Euler(0,0,acceleration*100.0f);

        while (t <= 1.0f)
        {
            _rain.rotation = Quaternion.Slerp(from, to, t);
            _water.rotation = Quaternion.Slerp(from, to, t);
            currentTime += Time.deltaTime;
            t = currentTime / duration;
            yield return null;
        }
    }

    /// <summary>
    /// The star phase lasts 5 seconds with pill eyes and its own music. The bomb phase follows for
    /// 3.2 seconds, or 1.6 in survival, and then both flags clear so normal spawning resumes.
    /// </summary>
    private IEnumerator cor_PillEffect()
    {
        AudioPlayer.instance.PlayMusic("PELULA");
        _pillEffectStar = true;
        _cheburekPlayer.IsPillEyes = true;
        yield return new WaitForSeconds(5.0f);
        AudioPlayer.instance.PlayMusic("level_track");
        _cheburekPlayer.IsPillEyes = false;
        _pillEffectBomb = true;
        _pillEffectStar = false;
        if (!_isSurvival)
            yield return new WaitForSeconds(3.2f);
        else
            yield return new WaitForSeconds(1.6f);
        _pillEffectBomb = false;
        _pillEffectStar = false;

        yield return null;
    }

    /// <summary>
    /// Ends a round. It stops the named coroutines, clears food, plays the mouth-closing animation,
    /// destroys hand, water and rain, and raises onFinishedLevel with the restart flag. The combo
    /// is zeroed half a second later.
    /// </summary>
    private IEnumerator cor_Finish(bool restart)
    {
        isHandHolding = false;
        StopCoroutine("cor_SurvCandy");
        StopCoroutine("cor_Start");
        StopCoroutine("Hand_Damage");
        StopCoroutine("cor_Hand");

        // Only a restart resets the character and stops the survival level stepping.
        if (restart)
        {
            Cheburek.Instance.Restart();
            StopCoroutine("cor_Survival");
        }

        
        _isRunning = false;

        // Each tracked item is destroyed before the list is cleared, and the player is told to
        // destroy any fly as well.
        foreach (Transform food in _foodList)
            Spawner.Destroy(food.gameObject);

        _cheburekPlayer.SendMessage("DestroyFly");
        _foodList.Clear();

        _mouthFg.SetActiveRecursively(false);
        _openMouth.gameObject.active = true;

        if (_isHand && _hand)
        {
            StopCoroutine("cor_Hand_Control");
            _hand.gameObject.SetActiveRecursively(false);
            isHandHolding = false;
            Cheburek.Instance.enabled = true;
        }

        _openMouth.Play("char_close");
        // The coroutine waits for the closing animation to finish before it tears down level
        // objects.
        while (_openMouth.IsPlaying("char_close"))
        {
            yield return null;
        }

        _mouthFg.SetActiveRecursively(false);
        _openMouth.gameObject.active = true;

        if (_hand)
        {
            StopCoroutine("cor_Hand_Control");
            Spawner.Destroy(_hand.gameObject);
        }
        if (_water)
        {
            StopCoroutine("cor_Water");
            DestroyObject(_water.gameObject);
            _water = null;
        }
        if (_rain)
        {
            StopCoroutine("cor_CorrectRain");
            DestroyObject(_rain.gameObject);
            _rain = null;
        }

        if (_pillEffectBomb || _pillEffectStar)
        {
            _cheburekPlayer.IsPillEyes = false;
            _cheburekPlayer.DestroyRainbow();
        }
        _onFinishedLevel(restart);
        yield return new WaitForSeconds(0.5f);
        _combo = 0;
    }

    /// <summary>
    /// Raises the water from y -750 to y -520 along _animCurve over ROUND_TIME. Its first two keys
    /// are overwritten, so the curve needs at least two keys.
    /// </summary>
    private IEnumerator cor_Water()
    {
        Vector3 from = _water.position;
        Vector3 to = from;
        from.y = -750;
        to.y = -520;
        float currentTime = 0.0f;
        float t = 0.0f;
        float duration = ROUND_TIME;

        Keyframe[] keys = _animCurve.keys;
        keys[0].value = -750;
        keys[1].value = -520;
        _animCurve.keys = keys;

        while (t <= 1.0f)
        {
            Vector3 pos = _water.transform.position;
            pos.y = _animCurve.Evaluate(t);
            _water.transform.position = pos;
            currentTime += Time.deltaTime;

            // With the "krug" hat, once 60% of the time has passed the character is slowed and
            // lifted. The lerp factor (t - 0.6) × 2.5 maps t from 0.6 to 1 onto y -185 to -120; at
            // t = 0.8 that gives -152.5.
            if (Stats.instance.hats.Find(c => c.name == "krug").Equipped)
                if (t > 0.6f)
                {
                    Cheburek.Instance.isSlow = true;
                    pos = Cheburek.Instance.transform.localPosition;
                    pos.y = Mathf.Lerp(-185, -120, (0.4f - (1 - t))*2.5f);
                    Cheburek.Instance.transform.localPosition = pos;
                }

            t = currentTime / duration;
            yield return null;
        }
    }

    /// <summary>
    /// On time-out, the water climbs from -520 to -300 over 2 seconds while the character keeps
    /// swallowing, and then the round is lost.
    /// </summary>
    private IEnumerator cor_Water_End()
    {
        _isRunning = false;
        StopCoroutine("cor_Water");

        float t, currentTime = t = 0.0f;

        while (t <= 1.0f)
        {
            Cheburek.Instance.SwallowBad();
            Vector3 pos = _water.transform.position;
            pos.y = Mathf.Lerp(-520,-300,t);
            _water.transform.position = pos;
            currentTime += Time.deltaTime;
            t = currentTime / 2f;
            yield return null;
        }

        isLevelFinished = false;
        FinishLevel();
    }

    /// <summary>
    /// Shows an achievement banner for 2 seconds, with its text taken from achivmentsRus at the
    /// matching achievement's index. If a banner still exists, it waits 3 seconds first. A null
    /// achievement throws.
    /// </summary>
    private IEnumerator cor_GetAchivment(Achivment achivment)
    {
        if (achivment == null)
            throw new ArgumentNullException();

        if (_achievment)
            yield return new WaitForSeconds(3.0f);

        _achievment = ((GameObject)Instantiate(Resources.Load("Achivment")));
        exSpriteFont font = _achievment.GetComponentInChildren<exSpriteFont>();
        font.text = Stats.instance.achivmentsRus[
            Stats.instance.achivments.Find(c => c.name == achivment.name).index];

        yield return new WaitForSeconds(2.0f);
        DestroyObject(_achievment.gameObject);
    }
  
    private IEnumerator cor_GetBonus(int candy)
    {
        yield break;
    }

    /// <summary>
    /// Each start applies a single -1 step; CheburekPlayerOnMagic starts it when magic begins and
    /// stops it when magic ends.
    /// </summary>
    private IEnumerator cor_MagicDamage()
    {
        SetScore(score, -1f);
        yield return null;
    }

    private IEnumerator cor_Tip(TipType type)
    {
        yield return new WaitForSeconds(1.4f);
        Stats.instance.Show(type);
    }

    private IEnumerator corTipAfterTime(TipType type, float sec)
    {
        yield return new WaitForSeconds(sec);
        Stats.instance.Show(type);
    }

    private IEnumerator cor_Immideat_Tip(TipType type)
    {
        Stats.instance.Show(type);
        yield return null;
    }

    /// <summary>
    /// Egg-level tutorial. It waits for the open tip to be hidden, fills the bar, opens the mouth
    /// and spawns one apple. It then shows tip t1 and waits for it to close, and 3.5 seconds later
    /// closes the mouth and shows the target popup, whose hide event starts the real round.
    /// </summary>
    private IEnumerator cor_Tutorial()
    {
        _tutorial = true;
        while (!Tip.hideTip)
            yield return null;

        _cheburek.GetComponent<Cheburek>().isActive = true;
        // The tutorial spawns its apple directly, so it registers the item in _foodList itself
        // rather than through CheckTip.
        SetScore(0, MAX_SCORE);
        yield return new WaitForSeconds(1.0f);
        _cheburek.GetComponent<Cheburek>().isActive = true;
        _cheburek.GetComponent<Cheburek>().enabled = true;
        _openMouth.Play("char_open");
        while (_openMouth.IsPlaying(string.Empty))
            yield return null;

        _cheburek.GetComponent<Cheburek>().isActive = true;
        _isRunning = true;
        _countdown.gameObject.active = false;
        _openMouth.gameObject.active = false;
        _mouthFg.SetActiveRecursively(true);

        GameObject foodGo = Spawner.Spawn(_flyingFoodPrefab, new Vector2(Random.Range(-240, 240), 0), Quaternion.identity);
        FlyingFood food = foodGo.GetComponent<FlyingFood>();
        food.onDestroyed += OnFoodDestroyed;
        food.SetApple();
        _foodList.Add(foodGo.transform);
        counterFood++;

        Tip.hideTip = false;
        StartCoroutine(cor_Tip(TipType.t1));
        while (!Tip.hideTip)
            yield return null;

        yield return new WaitForSeconds(3.5f);
        _mouthFg.SetActiveRecursively(false);
        _openMouth.gameObject.active = true;

        _popupTarget.Show();
    }

    private IEnumerator cor_WaitAndStart()
    {
        yield return new WaitForSeconds(3);
        _popupTarget.Show();
    }

    private void CalculateMoney()
    {
    }

    private void ShowCandyScore(int koef)
    {
        StartCoroutine(cor_GetBonus(koef));
    }

    /// <summary>
    /// Items already in flight are turned into stars before the timed phases begin.
    /// </summary>
    private void StartPillEffect()
    {
        foreach (Transform t in _foodList)
            t.GetComponent<FlyingFood>().SetStrar();

        StartCoroutine(cor_PillEffect());
    }

    /// <summary>
    /// Creates one task widget per task setting, each 55 units below the previous one (the third
    /// sits 110 units down). Survival uses no tasks, and the list is cleared first so entries don't
    /// accumulate across rounds.
    /// </summary>
    private void PlaceMenuTask()
    {
        if (_isSurvival) return;

        List<TaskSettings> taskS = Stats.instance.GetTaskList();
        taskList.Clear();
        for (int i = 0; i < taskS.Count; i++)
        {
            Task t = Instantiate(_taskMenuPrefab);
            t.TaskItemName = taskS[i]._taskItemName;
            t.Count = taskS[i]._count;
            t.CountFinish = taskS[i]._count;
            t.SetSpriteAndCount();
            taskList.Add(t);
            Vector3 pos = t.transform.position;
            pos.y -= 55 * i;
            t.transform.position = pos;
        }
    }

    /// <summary>
    /// Shrinks the character to 290 by 353 and returns the eyes to their starting position.
    /// </summary>
    public void PlaceChebureckBack()
    {
        _mouthFg.SetActiveRecursively(false);
        _cheburekBody.width = 290;
        _cheburekBody.height = 353;
        _openMouth.gameObject.active = true;
        _cheburekEyes.localPosition = _cheburekEyesStartPos;
    }

    private void ItemGotAchivment(Achivment achivment)
    {
        StartCoroutine(cor_GetAchivment(achivment));
    }

    /// <summary>
    /// Drops the item from tracking and detaches this handler, so the same item is not handled
    /// twice.
    /// </summary>
    private void OnFoodDestroyed(FlyingFood food)
    {
        _foodList.Remove(food.transform);
        food.onDestroyed -= OnFoodDestroyed;
    }

    /// <summary>
    /// Hiding the target popup is what starts a round.
    /// </summary>
    private void PopupTargetOnHided(PopupCore obj)
    {
        _cheburekPlayer.Show(true);
        StartLevel();
    }

    private void OnRestartButton()
    {
        StartCoroutine("cor_Restart");
    }

    /// <summary>
    /// Tasks must be placed before cor_Start, because it resets each task's count from CountFinish.
    /// </summary>
    private void StartLevel()
    {
        PlaceMenuTask();
        StartCoroutine("cor_Start");
    }

    /// <summary>
    /// Removes the task widgets, restores the character's full size and runs the finish sequence in
    /// restart mode.
    /// </summary>
    public void RestartLevel()
    {
        isLevelFinished = false;
        DestroyTasks();
        ChebureckBack();

        StartCoroutine(cor_Finish(true));
    }

    /// <summary>
    /// Lets the chaika object register itself as the level's hand, so cor_Finish and
    /// cor_Hand_Control act on it.
    /// </summary>
    public void SetChaika(GameObject chaika)
    {
        _hand = chaika.transform;
    }

    private void ChebureckBack()
    {
        Cheburek.Instance.MagicEye(false);
        _cheburekBody.height = 400;
        _cheburekBody.width = 330;
        _mouthFg.SetActiveRecursively(false);
        _openMouth.gameObject.active = true;
        _cheburekEyes.localPosition = _cheburekEyesEndPos;
    }

    /// <summary>
    /// The water coroutines are stopped first so the water does not keep moving while cor_Finish
    /// runs.
    /// </summary>
    private void FinishLevel()
    {
        StopCoroutine("cor_Water");
        StopCoroutine("cor_CorrectRain");
        StopCoroutine("cor_Water_End");
        StartCoroutine(cor_Finish(false));
    }

    private void CheburekPlayerOnMagic(bool isMagic)
    {
        if (isMagic)
            StartCoroutine("cor_MagicDamage");
        else
            StopCoroutine("cor_MagicDamage");
    }

    /// <summary>
    /// After the pause menu closes, arrow visibility follows the saved "Controls" preference again.
    /// </summary>
    private void PauseMenuClosePauseMenu()
    {
        if (PlayerPrefs.GetInt("Controls") == 0)
        {
            if (_arrowControl != null)
                _arrowControl.SetActiveRecursively(false);
        }
        else
        {
            if (_arrowControl != null)
                _arrowControl.SetActiveRecursively(true);
        }
        
    }

    /// <summary>
    /// Restores the character's full size once the egg hatches, shows tip t8 and starts the
    /// tutorial.
    /// </summary>
    private void EggOnStartingLevel()
    {
        _cheburekBody.width = 330;
        _cheburekBody.height = 400;
        _cheburekEyes.localPosition = _cheburekEyesEndPos;
        _cheburekPlayer.Show(true);
        Stats.instance.Show(TipType.t8);
        StartCoroutine(cor_Tutorial());
    }

    /// <summary>
    /// Reads the spawn delay and spawns an item hooked to OnFoodDestroyed, then runs the tutorial.
    /// </summary>
    private void CurrentTipOnHided(PopupCore obj)
    {
        _spawnDelay = Stats.instance.levelsConfig[Stats.instance.currentLevel].itemsFrequency;
        GameObject foodGO = Instantiate(_flyingFoodPrefab);
        FlyingFood food = foodGO.GetComponent<FlyingFood>();
        food.onDestroyed += OnFoodDestroyed;

        counterFood++;
        StartCoroutine(cor_Tutorial());
    }

    /// <summary>
    /// Clamps a negative score to zero, stores it, and forwards both values to onScoreChanging
    /// listeners. Callers pass items as +1 for good food, -2 for bad food, negative fractions of
    /// MAX_SCORE as penalties, and MAX_SCORE at the start of a level.
    /// </summary>
    public void SetScore(int score, float items)
    {
        if (score < 0)
            score = 0;
        _score = score;
        _onScoreChanging(score, items);
        _cheburekEyes.localPosition = _cheburekEyesEndPos;
    }

    /// <summary>
    /// A name the atlas lacks returns -1 and leaves the hand sprite unchanged.
    /// </summary>
    private void SetHandTexture(string texture)
    {
        int index = _handAtlas.GetIndexByName(texture);
        if (index != -1)
        {
            _hand.GetComponent<exSprite>().SetSprite(_handAtlas, index);
        }
    }

    /// <summary>
    /// Destroys each non-null widget and empties the shared list.
    /// </summary>
    internal  void DestroyTasks()
    {
        if (taskList == null)
            return;
        foreach (Task t in Game.taskList)
        {
            if (t != null)
                Destroy(t.gameObject);
        }
        taskList.Clear();
    }

    /// <summary>
    /// While the round runs, it waits a random time from the level's hand range (25 to 30 seconds
    /// in survival). It then starts a hand in zone 0 or a chaika attack in zone 1, but only when no
    /// hand is already active.
    /// </summary>
    private IEnumerator cor_Hand_Control()
    {
        float from = Stats.instance.levelsConfig[Stats.instance.currentLevel].handFrequencyFrom;
        float to = Stats.instance.levelsConfig[Stats.instance.currentLevel].handFrequencyTo;

        if (Stats.instance.currentZone == "surv")
        {
            from = 25;
            to = 30;
        }

        while (_isRunning)
        {
            yield return new WaitForSeconds(Random.Range(from, to));

            if (!_isHand && Stats.instance.currentZoneNumber == 0)
            {
                StartCoroutine("cor_Hand");
			}
            else
			if (!_isHand && Stats.instance.currentZoneNumber == 1)
			{
                _hand.GetComponent<Chaika>().StartAttack();
			}

        }
    }

    /// <summary>
    /// After one second, it takes 7.5% of MAX_SCORE from the bar each second until it is stopped by
    /// name; with MAX_SCORE 20 that is -1.5 per second.
    /// </summary>
    private IEnumerator Hand_Damage()
    {
        yield return new WaitForSeconds(1f);
        while (true)
        {
            SetScore(score, -(MAX_SCORE*0.075f));
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// The hand drops over 1 second from y 1350 to y 500 at a random x from -100 to 99. If it lands
    /// within 80 units of the character horizontally, it grabs; otherwise it rises back.
    /// </summary>
    private IEnumerator cor_Hand()
    {
        if (!_isSurvival && Stats.instance.currentLevel == 2 && !Stats.instance.WasShown(TipType.t5))
        {
            Stats.instance.SetTipShown(TipType.t5);
            StartCoroutine(cor_Immideat_Tip(TipType.t5));
        }

        _isHand = true;
        _hand.GetComponent<Renderer>().enabled = true;
        _hand.GetChild(0).gameObject.SetActiveRecursively(false);

        SetHandTexture("HAND1");

        float t = 0.0f;
        float duration = 1.0f;
        float currentTime = 0.0f;
        float from = 1350;
        Vector3 pos = _hand.position;
        pos.x = Random.Range(-100, 100);
        _hand.position = pos;
        float to = 500;

        while (t <= 1)
        {
            pos = _hand.position;
            pos.y = Mathf.Lerp(from, to, t);
            _hand.position = pos;
            currentTime += Time.deltaTime;
            t = currentTime/duration;
            yield return null;
        }

        // A grab snaps the character under the hand, swaps in the grabbing child, disables
        // movement and starts bar damage. Three taps free the character, or only a short pause
        // with the "ship" hat. The hand then rises with the HAND2 sprite.
        if (Mathf.Abs(_hand.position.x - _cheburek.position.x) < 80)
        {
            Tip.hideTip = true;
            if (!_isSurvival && Stats.instance.currentLevel == 2 && !Stats.instance.WasShown(TipType.t6))
            {
                Stats.instance.SetTipShown(TipType.t6);
                StartCoroutine(cor_Immideat_Tip(TipType.t6));
            }

            isHandHolding = true;
            StartCoroutine("Hand_Damage");
            Vector3 cp = _cheburek.position;
            cp.x = _hand.position.x;
            _cheburek.position = cp;
            _hand.GetComponent<Renderer>().enabled = false;

            // With the "krug" hat while the character is slowed, the grabbing child is moved up by
            // the distance the water has lifted the character above -185.
            if (Stats.instance.hats.Find(c => c.name == "krug").Equipped)
                if (Cheburek.Instance.isSlow)
                _hand.GetChild(0).gameObject.transform.Translate(0, Mathf.Abs(-185 - Cheburek.Instance.transform.localPosition.y), 0);

            _hand.GetChild(0).gameObject.SetActiveRecursively(true);
            _hand.transform.localScale = new Vector3(1.3f,1.3f,1f);
            Cheburek cheburek = _cheburek.GetComponent<Cheburek>();
            cheburek.enabled = false;

            int nTaps = 0;
            if (Stats.instance.hats.Find(c => c.name == "ship").Equipped)
			{
                AudioPlayer.instance.PlaySound("ouch");
                yield return new WaitForSeconds(0.1f);
			}
			else
            while (nTaps < 3)
			{
                // Each tap nudges the hand down 10 units for 0.2 seconds and makes the character
                // bite.
                if (Input.GetMouseButtonDown(0))
                {
                    _hand.Translate(0, -10, 0);
                    Cheburek.Instance.BiteNow();
                    yield return new WaitForSeconds(0.2f);
                    _hand.Translate(0, +10, 0);
                    nTaps++;
                }
                yield return null;
			}

            StopCoroutine("Hand_Damage");
            cheburek.enabled = true;
            Stats.instance.achivments.Find(a=> a.name == "不能碰这个").CurrentCounter++;

            _hand.GetComponent<Renderer>().enabled = true;
            SetHandTexture("HAND2");
            _hand.GetChild(0).gameObject.SetActiveRecursively(false);
            t = 0.0f;
            currentTime = 0.0f;

            while (t <= 1)
            {
                pos = _hand.position;
                pos.y = Mathf.Lerp(to, from, t);
                _hand.position = pos;
                currentTime += Time.deltaTime;
                t = currentTime / duration;
                yield return null;
            }
            _isHand = false;
            isHandHolding = false;
        }
        else
        {
            SetHandTexture("HAND2");
            t = 0.0f;
            currentTime = 0.0f;

            while (t <= 1)
            {
                pos = _hand.position;
                pos.y = Mathf.Lerp(to, from, t);
                _hand.position = pos;
                currentTime += Time.deltaTime;
                t = currentTime / duration;
                yield return null;
            }

            pos = _hand.position;
            pos.y = from;
            _hand.position = pos;
        }

        pos = _hand.position;
        pos.y = from;
        _hand.position = pos;

        _isHand = false;
    }

    /// <summary>
    /// Parents a bubble to the character's body for 10 seconds. During that time bad food near the
    /// character is destroyed, and other updates are not started.
    /// </summary>
    private IEnumerator cor_umbrella()
    {
        _isInBubble = true;
        bubble = ((GameObject) Instantiate(Resources.Load("bubble")));

        bubble.transform.parent = Cheburek.Instance.GetBodyTransform();
        bubble.transform.localPosition = new Vector3(0, 200, -500);
        inHat = true;
        yield return new WaitForSeconds(10f);
        inHat = false;
        if (bubble)
            Destroy(bubble.gameObject);
        bubble = null;
        _isInBubble = false;
    }

    /// <summary>
    /// Halves game speed. WaitForSeconds counts scaled time, so the 2.5 seconds last about 5 real
    /// seconds.
    /// </summary>
    private IEnumerator cor_slow()
    {
        Time.timeScale = 0.5f;
        yield return new WaitForSeconds(2.5f);
        Time.timeScale = 1f;
    }

    private GameObject shine;
    /// <summary>
    /// Keeps a shine over the character for about shineTime passes. In each pass, if a bad item has
    /// flown longer than 1 second, a random one is hit by a thunder bolt that travels from above
    /// the character over 0.5 seconds; a 1-second wait follows. Picking up light again while it is
    /// active adds 15 instead of creating a second shine.
    /// </summary>
    private IEnumerator cor_light()
    {
        if (shine != null)
        {
            shineTime += 15;
            yield break; 
        }

        shine = ((GameObject) Instantiate(Resources.Load("shine"))); 
        shine.transform.parent = Cheburek.Instance.GetBodyTransform();
        Vector3 pos = Cheburek.Instance.GetBodyTransform().position;
        pos.y += 100;
        shine.transform.position = pos;

        float t = 0.0f;
        shineTime = 15;

        while (t < shineTime)
        {
            List<FlyingFood> foodList = new List<FlyingFood>();

            foodList.AddRange(_foodList.Select(item => item.GetComponent<FlyingFood>()));

            if (foodList.Any(c2 => c2.foodType == FoodType.BAD))
            {
                List<FlyingFood> atThatMoment = foodList.FindAll(c2 => c2.foodType == FoodType.BAD && c2.flytime > 1.0f);
                if (atThatMoment.Count() != 0)
                {
                    FlyingFood item = atThatMoment[Random.Range(0, atThatMoment.Count)];

                    GameObject thunder = ((GameObject) Instantiate(Resources.Load("thunder")));
                    Vector3 cheburekPos = Cheburek.Instance.transform.position;
                    cheburekPos.y += 150;
                    thunder.transform.position = cheburekPos;
                    float duration = 0.5f;
                    float t2 = 0.0f;
                    float currentTime = 0.0f;

                    while (t2 <= 1.0f)
                    {
                        // Lerp between 0 and 1 clamps t2 into that range.
                        t2 = Mathf.Lerp(0, 1, t2);

                        if (item == null)
                        {
                            Destroy(thunder.gameObject);
                            t2 = 2;
                        }
                        else
                        {
                            thunder.transform.position = Vector2.Lerp(cheburekPos, item.transform.position, t2);

                            currentTime += Time.deltaTime;
                            t2 = currentTime / duration;


                            // The bolt destroys its target when it comes within 50 units; if the
                            // target is already gone, the bolt is removed and the loop ends.
                            if (Vector2.Distance(thunder.transform.position, item.transform.position) < 50f)
                            {
                                Destroy(thunder.gameObject);
                                item.Destroy();
                                t2 = 2;
                            }
                        }
                        yield return null;
                    }
                }
            }

            foodList.Clear();
            t += Time.deltaTime;
            yield return new WaitForSeconds(1.0f);
            // Each pass adds one second for the wait plus one frame's delta; bolt travel time is
            // not counted toward shineTime.
            t += 1;
        }
        Destroy(shine.gameObject);
        shine = null;
    }

    /// <summary>
    /// Fills the bar and blinks the character three times, each blink a 0.4-second fade out and a
    /// 0.4-second fade in, about 2.4 seconds in all. Real time is used, so a slowed timeScale
    /// doesn't stretch it. Alpha is then set to exactly 1 and control is restored.
    /// </summary>
    private IEnumerator cor_life()
    {
        SetScore(_score, MAX_SCORE);
        Cheburek.Instance.enabled = false;
        Cheburek.Instance.gameObject.GetComponent<Blink>().enabled = false;
        Cheburek.Instance.GetComponent<Animation>().Stop();
        Cheburek.Instance.StopAllCoroutines();

        exSprite[] sprites = Cheburek.Instance.gameObject.GetComponentsInChildren<exSprite>();

        float t = 0;
        int count = 0;
        float duration = 0.4f;
        float elapsedTime = 0;
        float lastTime = Time.realtimeSinceStartup;
        while (count < 3)
        {
            float from = 1;
            float to = 0;
            while (t <= 1)
            {
                foreach (exSprite item in sprites)
                {
                    UnityEngine.Color c = item.color;
                    c.a = Mathf.Lerp(from, to, t);
                    item.color = c;
                }
                elapsedTime += (Time.realtimeSinceStartup - lastTime);
                t = elapsedTime/duration;
                lastTime = Time.realtimeSinceStartup;
                yield return null;
            }

            t = 0;
            from = 0;
            elapsedTime = 0;
            to = 1;
            while (t <= 1)
            {
                foreach (exSprite item in sprites)
                {
                    UnityEngine.Color c = item.color;
                    c.a = Mathf.Lerp(from, to, t);
                    item.color = c;
                }
                elapsedTime += (Time.realtimeSinceStartup - lastTime);
                t = elapsedTime/duration;
                lastTime = Time.realtimeSinceStartup;
                yield return null;
            }
            elapsedTime = 0;
            t = 0; count++;
        }
        foreach (exSprite item in sprites)
        {
            UnityEngine.Color c = item.color;
            c.a = 1;
            item.color = c;
        }
        Cheburek.Instance.enabled = true;
        Cheburek.Instance.gameObject.GetComponent<Blink>().enabled = true;
    }

    /// <summary>
    /// Starts a round. It creates the hand or chaika and the water, resets the counters and the
    /// bar, and shows a 3-2-1 countdown at 0.6 seconds per digit plus "go" for 1 second. It then
    /// opens the mouth, raises onStartingLevel, and loops spawning food until _isRunning clears.
    /// </summary>
    private IEnumerator cor_Start()
    {
        GameController._currentTime = 0;
        if (withHandLevel || Stats.instance.currentZone == "surv")
        {
            if (Stats.instance.currentZoneNumber == 0)
            {
                _hand = Spawner.Spawn(_handPrefab, new Vector3(0.0f, 1350.0f, 0.0f), Quaternion.identity).transform;
            }
            else
            if (Stats.instance.currentZoneNumber == 1)
            {
                // A chaika is spawned in zone 1 only when none exists or the current one is
                // inactive, so an active one is reused across rounds.
                if (_hand == null || !_hand.gameObject.activeSelf)
                {
                    _hand = Spawner.Spawn(_chaikaPrefab, new Vector3(0.0f, Screen.height/4, 0.0f), Quaternion.identity).transform;
					_hand.GetComponent<Chaika>().SetGame(this);
				}
			}
        }

        if (withWaterLevel)
        {
            _water = ((GameObject) Instantiate(Resources.Load("water_level"))).transform;
            _rain = ((GameObject) Instantiate(Resources.Load("water_drops"))).transform;
        }
        else
            _foodBack.active = true;

        yield return new WaitForSeconds(0.5f);

        badCombo = 0;
        Time.timeScale = 1;
        GOOD = 0; BAD = 0;
        Vector3 pos = Cheburek.Instance.transform.localPosition;
        Cheburek.Instance.isSlow = false;
        pos.y = -185;
        Cheburek.Instance.transform.localPosition = pos;

        _openMouth.gameObject.active = true;
        _mouthFg.SetActiveRecursively(false);
        _tutorial = false;
        _nGoodFood = 0;
        _nBadFood = 0;
        _nTaskFood = 0;
        _currentBar = 0;
        Cheburek.Instance.lives = 0;
        FlyingFood._randomOffset = 0.0f;
        FlyingFood.counter = 1;
        // The survival branch also hides the task widgets and starts level stepping. The
        // SetScore(0, MAX_SCORE) call that follows sets the score to 0 in every mode.
        if (_isSurvival)
        {
            MAX_SCORE = 20;
            candyCollect = 0;
            candyAwarded = 0;
            SetScore(score, MAX_SCORE);
            foreach (Task item in taskList)
            {
                if (item != null)
                {
                    item.gameObject.SetActiveRecursively(false);
                }
            }
            StartCoroutine("cor_Survival");
        }
        SetScore(0, MAX_SCORE);
        _mouthFg.SetActiveRecursively(false);
        _countdown.gameObject.active = true;
        _combo = _nMaxCombo = 1;
        counterFood = 0;

        FlyingFood._moveSpeed = Stats.instance.levelsConfig[Stats.instance.currentLevel].itemsStartSpeed;
        _cheburekBody.width = 330;
        _cheburekBody.height = 400;
        _openMouth.gameObject.active = true;
        _countdown.gameObject.active = true;
        _cheburekEyes.localPosition = _cheburekEyesEndPos;

        Cheburek.Instance.MagicEye(false);
        Cheburek.Instance.PlaceHat();

        // Tasks are reset to their full counts, so a restart begins with unfinished tasks.
        if (taskList != null)
        {
            foreach (Task t in taskList)
            {
                t.IsFinished = false;
                t.Count = t.CountFinish;
            }
        }
        int countdown = 3;
        _countdown.gameObject.active = true;
        do
        {
            _countdown.SetSprite(_countdownAtlas, _countdownAtlas.GetIndexByName("counter" + countdown.ToString()));
            _countdown.gameObject.GetComponent<Animation>().Play("counter");
            yield return new WaitForSeconds(0.6f);
            countdown--;
        } while (countdown > 0);
        _countdown.SetSprite(_countdownAtlas, _countdownAtlas.GetIndexByName("go"));
        _countdown.gameObject.GetComponent<Animation>().Play("counter");
        yield return new WaitForSeconds(1.0f);
        _cheburek.GetComponent<Cheburek>().isBlock = false;
        _cheburek.GetComponent<Cheburek>().enabled = true;

        AudioPlayer.instance.PlayMusic("level_track");

		int level = Stats.instance.currentLevel;

		if (withWaterLevel && level == 3 && !Stats.instance.WasShown(TipType.t4))
        {
            Stats.instance.SetTipShown(TipType.t4);
            StartCoroutine(cor_Tip(TipType.t4));
        }
        
        if (level == 6 && !Stats.instance.WasShown(TipType.t20))
        {
            Stats.instance.SetTipShown(TipType.t20);
            StartCoroutine(cor_Tip(TipType.t20));
        }

        // Tip t19 is shown on levels 8, 10, 12 or 14, and only if no update has been bought.
        if (level == 8 || level == 10 || level == 12 || level == 14)
        {
            if (!Stats.instance.WasShown(TipType.t19))
            {
                if (Stats.instance.updates.Count(c => c.isBought) == 0)
                {
                    Stats.instance.SetTipShown(TipType.t19);
                    StartCoroutine(cor_Tip(TipType.t19));
                }
            }
        }
        
        _cheburek.GetComponent<Cheburek>().isActive = true;
        _openMouth.Play("char_open");
        while (_openMouth.IsPlaying(string.Empty))
        {
            yield return null;
        }
        if (withWaterLevel)
        {
            StartCoroutine("cor_Water");
        }
        _countdown.gameObject.active = false;
        _openMouth.gameObject.active = false;
        _mouthFg.SetActiveRecursively(true);
        _onStartingLevel();
        Tip.hideTip = false;

        _isRunning = true;
        // In zone 0 a first hand starts at once, alongside the randomly timed control loop.
        if (withHandLevel || Stats.instance.currentZone == "surv")
        {
            StartCoroutine("cor_Hand_Control");
            if (Stats.instance.currentZoneNumber == 0)
                StartCoroutine("cor_Hand");
        }
        Resources.UnloadUnusedAssets();
        while (_isRunning)
        {
            // The spawn interval is read again on every pass, because cor_Survival changes the
            // current level during play.
            _spawnDelay = Stats.instance.levelsConfig[Stats.instance.currentLevel].itemsFrequency;
            GameObject foodGO = Spawner.Spawn(_flyingFoodPrefab, new Vector2(Random.Range(-240, 240), 0), Quaternion.identity);
            FlyingFood food = foodGO.GetComponent<FlyingFood>();
            
            food.onDestroyed += OnFoodDestroyed;
            if (_pillEffectStar)
                food.SetStrar();
            else if (_pillEffectBomb)
                food.SetBomb();
            else
                food.ChooseFood();

            // The first item is forced on some levels: a Ked on levels 1 and 5 and a pill on level
            // 4.
            if (Stats.instance.currentLevel == 1 && counterFood == 0)
                food.SetKed();
            else if (Stats.instance.currentLevel == 4 && counterFood == 0)
                food.SetPill();
            else if (Stats.instance.currentLevel == 5 && counterFood == 0)
                food.SetKed();

            if (food.foodType == FoodType.BAD)
                BAD++;
            else 
                GOOD++;

            counterFood++;
            CheckTip(foodGO, food);
            // The wait is the level's itemsFrequency divided by the item speed; a frequency of 2
            // with speed 4 spawns every 0.5 seconds.
            yield return new WaitForSeconds(_spawnDelay / FlyingFood.moveSpeed);
        }
    }
}
