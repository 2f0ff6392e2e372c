/*
 * Level-start popup that lists the level's tasks with a play button, using a separate layout for
 * survival mode (zone "surv"). Start fills the labels and places one task object per task entry.
 * Update calls Show once on the first touch, key or click unless the game has an egg level. Show
 * and Hide run the same fade-and-scale coroutine in opposite directions; the play button stays
 * disabled until the animation ends, and pressing it hides the popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupTarget : PopupCore
{
    const float DURATION = 0.2f;
    const float FROM = 0;
    const float TO = 1;

    [SerializeField]
    private Game _game;

    [SerializeField]
    private exSpriteFont _level;

    [SerializeField]
    private exSpriteFont _leveltarget;

    [SerializeField]
    private ScaleButton _play;

    [SerializeField]
    private GameObject _scorePanel;

    [SerializeField]
    private Task _taskMenuPrefab;

    [SerializeField]
    private Task _taskPrefab;

    public static List<Task> _taskslist = new List<Task>();
    /// <summary>
    /// Guards Update so that each instance shows the popup only once.
    /// </summary>
    private bool isShown;

    [SerializeField]
    private exSpriteFont lblHighscore;

    [SerializeField]
    private exSpriteFont lblSurvival;

    [SerializeField]
    private exSpriteFont panelLbl;

    [SerializeField]
    private exSprite panelMedal;

    [SerializeField]
    private exSpriteFont panelScore;

    void Start()
    {
        _leveltarget.gameObject.AddComponent<TemporaryRusLocalization>().Awake();
        _play.onUp += _play_onUp;
        if (Stats.instance.currentZone != "surv")
        {
            _scorePanel.SetActiveRecursively(true);
            // Zone and level are shown 1-based with 16 levels per zone: currentZoneNumber 1 and
            // currentLevel 20 give "2-5".
            _level.text = Stats.instance.lvlTxt + (Stats.instance.currentZoneNumber + 1) + "-" +
                          (Stats.instance.currentLevel + 1 - 16*Stats.instance.currentZoneNumber);
            lblHighscore.gameObject.SetActive(true);

            lblSurvival.text = string.Empty;
            lblSurvival.gameObject.SetActive(false);

            _leveltarget.text = Stats.instance.taskTxt;
        }
        else
        {
            _scorePanel.SetActiveRecursively(false);
            _level.text = Stats.instance.survTxt;
            lblSurvival.gameObject.SetActive(false);
            lblSurvival.scale = Vector2.zero;
            _leveltarget.text = Stats.instance.survDescTxt;
            _leveltarget.scale = new Vector2(1.5f, 1.5f);
            lblHighscore.gameObject.SetActiveRecursively(false);
            lblHighscore.scale = Vector2.zero;
        }


        var list = Stats.instance.GetTaskList();

        for (int i = 0; i < list.Count; i++)
        {
            var task = Instantiate(_taskPrefab);
            task.TaskItemName = list[i]._taskItemName;

            task.Count = list[i]._count;
            task.transform.parent = transform;
            task.SetSpriteAndCount();
            if (Stats.instance.currentZone == "surv")
            {
                task.Surv = true;
            }

            Vector3 position = task.transform.localPosition;
            // Tasks are centred for one to three entries: two sit at x -75 and 75, three at -140,
            // 0 and 140; with more entries, each keeps the prefab's x.
            if (list.Count == 1)
            {
                position.x = 0;
            }
            else if (list.Count == 2)
            {
                position.x = -75 + 150 * i;
            }
            else if (list.Count == 3)
            {
                position.x = -140 + 140 * i;
            }

            position.y = -39;
            task.transform.localPosition = position;
            task.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    private void _play_onUp()
    {
        
        Hide();
    }

    public override void Show()
    {
        _play.enabled = false;
        OnShowing(this);
        if (Stats.instance.currentZone != "surv")
        {
            // Best scores are read from PlayerPrefs keys built from the level or zone number, and
            // default to 0 when none is saved.
            panelScore.text = PlayerPrefs.GetInt("Score" + Stats.instance.currentLevel, 0).ToString();
        }
        else
        {
            lblHighscore.text = PlayerPrefs.GetInt("ScoreSurv" + Stats.instance.currentZoneNumber, 0).ToString();
        }
        // The score panel is turned off after the recursive activation, which would otherwise
        // switch it back on.
        gameObject.SetActiveRecursively(true);
        _scorePanel.SetActiveRecursively(false);
        // Stopping the coroutine by name first cuts short a Hide that started earlier, before this
        // Show runs.
        StopCoroutine("cor_Show");
        StartCoroutine("cor_Show", true);
    }

    public override void Hide()
    {
        OnHiding(this);
        StopCoroutine("cor_Show");
        StartCoroutine("cor_Show", false);
    }

    protected override IEnumerator cor_Show(bool show)
    {
        _play.enabled = false;

        float t = 0;

        float elapsedTime = 0.0f;
        float lastTime = Time.realtimeSinceStartup;
        float duration = DURATION;
        float from;
        float to;
        if (show)
        {
            from = FROM;
            to = TO;
        }
        else
        {
            from = TO;
            to = FROM;
        }
        exSprite[] sprites = GetComponentsInChildren<exSprite>();
        exSpriteFont[] font = GetComponentsInChildren<exSpriteFont>();

        while (t < 1)
        {
            // Maps progress onto the current direction. Showing gives alpha and scale equal to
            // progress, and hiding gives one minus it; for example, 0.05 s into a hide, progress
            // is 0.25 and alpha is 0.75.
            t = Mathf.Lerp(from, to, t);
            t = Mathf.Clamp01(t);
            // In survival mode the panel label, score and medal are faded together with the
            // children.
            if (Stats.instance.currentZone == "surv")
            {
                Color c = panelLbl.botColor;
                Color c2 = panelLbl.outlineColor;
                c.a = t;
                c2.a = t;
                panelLbl.botColor = c;
                panelLbl.topColor = c;
                panelLbl.outlineColor = c2;

                c = panelScore.botColor;
                c2 = panelScore.outlineColor;
                c.a = t;
                c2.a = t;
                panelScore.botColor = c;
                panelScore.topColor = c;
                panelScore.outlineColor = c2;

                c = panelMedal.color;
                c.a = t;
                panelMedal.color = c;
            }
            foreach (exSprite sprite in sprites)
            {
                Color c = sprite.color;
                c.a = t;
                sprite.color = c;
            }
            foreach (exSpriteFont sprite in font)
            {
                Color c = sprite.botColor;
                Color c2 = sprite.outlineColor;
                c.a = t;
                c2.a = t;
                sprite.botColor = c;
                sprite.topColor = c;
                sprite.outlineColor = c2;
            }

            // Scale follows the same 0-to-1 value as alpha, so the popup grows from nothing when
            // shown and shrinks when hidden.
            transform.localScale = new Vector3(t, t, 1);


            elapsedTime += Time.realtimeSinceStartup - lastTime;
            // Progress is measured in real time over 0.2 s, so the animation also runs while
            // Time.timeScale is 0.
            t = elapsedTime/duration;
            lastTime = Time.realtimeSinceStartup;

            yield return null;
        }

     
        // After the loop, alpha and scale are reset to full so that a hidden popup is ready for
        // the next Show; a hide then deactivates the object.
        foreach (exSprite sprite in sprites)
        {
            Color c = sprite.color;
            c.a = 1;
            sprite.color = c;
        }
        foreach (exSpriteFont sprite in font)
        {
            Color c = sprite.botColor;
            Color c2 = sprite.outlineColor;
            c.a = 1;
            c2.a = 1;
            sprite.botColor = c;
            sprite.topColor = c;
            sprite.outlineColor = c2;
        }

        transform.localScale = Vector3.one;
        _play.enabled = true;


        if (show)
        {
            OnShowed(this);
        }
        else
        {
            gameObject.SetActiveRecursively(false);
            OnHided(this);
        }
    }


    private void Update()
    {
        // Any touch, held key or left click triggers the show; an egg level suppresses it, and
        // isShown limits it to one time.
        if (Input.touchCount > 0 || Input.anyKey || Input.GetMouseButtonDown(0))
        {
            if (!isShown && !_game.withEggLevel)
            {
                isShown = true;
                gameObject.SetActiveRecursively(true);
                Show();
            }
        }
    }
}
