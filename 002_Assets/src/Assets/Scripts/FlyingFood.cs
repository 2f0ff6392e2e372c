/*
 * Drives one falling food item. When enabled, it loads speed settings for the current zone or
 * level, raises the shared fall speed by the elapsed game time, and starts cor_Move, which flies
 * the item along a parabola and ends in Annihilate. ChooseFood picks what the item is: a candy, an
 * equipped update, or an entry from one weighted list of foods, pill and bomb. SetTexture applies
 * the sprite and the "food_" name that Annihilate later checks for bombs. A tap during flight
 * starts cor_Destroy, which either turns a bad item good through the hat cooldown or shrinks and
 * removes it, and cor_Annihilate raises onDestroyed and hands the object to Spawner.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FlyingFood : MonoBehaviour
{
    /// <summary>
    /// Time of the last hat transformation, shared by every instance. Each instance's Start sets it
    /// to the current time, and Cooldown compares against it and resets it.
    /// </summary>
    private static float timeCool;
    [SerializeField]
    private exAtlas _gameAtlas;
    [SerializeField]
    private GameObject _bombEffect;
    private Camera _camera;
    [SerializeField]
    private Vector3 _acceleration = Vector3.zero;
    [SerializeField]
    private exSpriteAnimation _magic;
    [SerializeField]
    private exSprite _sprite;
    [SerializeField]
    private exAtlas _starAtlas;
    [SerializeField]
    private exAtlas _updatesAtlas;
    [SerializeField]
    private List<ItemsRandom> badItemsRandom;
    [SerializeField]
    private List<ItemsRandom> badNewItemsRandom;
    [SerializeField]
    private int bombItemsRandom;
    private Transform currentTransform;

    public float flytime;
    [SerializeField]
    private List<ItemsRandom> goodItemsRandom;
    [SerializeField]
    private List<ItemsRandom> goodNewItemsRandom;
    private float _speedChange = 1f;
    private float _moveMaxSpeed = 6f;
    [SerializeField]
    private int pillItemsRandom;
    [SerializeField]
    private float randomBad;
    [SerializeField]
    private float randomGood;
    public float speedtmp;
    [SerializeField]
    private float _travelTime = 1f;
    private FoodType _type = FoodType.NONE;
    [SerializeField]
    private float updateSpeedTime = 10f;

    /// <summary>
    /// Shared by every item. Each OnEnable overwrites it through LoadSettings and then adds
    /// time-based steps, so the most recently enabled item sets the value that moveSpeed reports.
    /// </summary>
    public static float _moveSpeed = 1f;
    public static int counter = 1;
    public static bool isSlow = false;
    private static readonly string[] _goodFoodTextures =
    new string[] {
        "Apple", "Banan", "Berry", "Burger", "Cake", "Candy",
        "Cheese", "Chicken", "Corn", "Croissant", "Cucumber", "Dount",
        "Fries", "Good", "Omlet", "Pear", "Strawberry", "Tomat", "Watermeloun"
    };
    private static readonly string[] _newGoodFoodTextures =
    new string[] { "chokko", "coconat", "hotdog", "icecream", "makarone1", "makarone2", "penaple" };
    private static string[] _tabletTextures = new string[] { "tablet1", "tablet2", "tablet3", "tablet4", "tablet5" };
    private static string _pillTexture = "Med";
    /// <summary>
    /// ChooseFood lowers this by one for each candy it picks.
    /// </summary>
    public static int canCandyFall = 20;
    /// <summary>
    /// Widens ChooseFood's roll to the range 0 to 100 plus this offset. A roll above the total of
    /// all weights picks nothing, so the item keeps its previous type and texture.
    /// </summary>
    public static float _randomOffset = 0f;

    public event OnFlyingFood onDestroyed;
    public static float moveSpeed { get => _moveSpeed; set => _moveSpeed = value; }
    public FoodType foodType { get => _type; set => _type = value; }

    private void Awake()
    {
        currentTransform = transform;
    }

    private void Start()
    {
        timeCool = Time.time;
    }

    private void OnEnable()
    {
        // Makes sure no cor_Destroy from an earlier flight is still running before the item is
        // reset.
        StopCoroutine("cor_Destroy");

        _magic.gameObject.SetActive(false);
        _magic.GetComponent<Renderer>().enabled = true;
        flytime = 0f;
        // LoadSettings must run before the speed step below, because it resets _moveSpeed to the
        // start speed. Without it the shared speed would keep growing from item to item.
        LoadSettings();
        _camera = GameObject.FindGameObjectWithTag("FoodCamera").GetComponent<Camera>();
        currentTransform.position = new Vector2(Random.Range(-240, 240), 0f);
        currentTransform.Rotate(0f, 0f, Random.Range(0, 360));
        currentTransform.localScale = Vector3.one;
        float currentTime = GameController._currentTime;
        // Adds one _speedChange for each whole updateSpeedTime period elapsed. For example, with
        // currentTime 25 and updateSpeedTime 10, (25 - 5) / 10 gives 2 steps, and the result is
        // then capped at _moveMaxSpeed.
        if (currentTime > updateSpeedTime)
        {
            _moveSpeed += _speedChange * (currentTime - (currentTime % updateSpeedTime)) / updateSpeedTime;
            if (_moveSpeed > _moveMaxSpeed)
            {
                _moveSpeed = _moveMaxSpeed;
            }
        }
        Stats.instance.currentItemsSpeed = _moveSpeed;
        StartCoroutine(cor_Move());
    }

    /// <summary>
    /// Chooses the config row. In the survival zone, zone number 0 uses the second-to-last row and
    /// any other zone uses the last row; outside survival it uses the row at currentLevel. All four
    /// speed values come from the same row.
    /// </summary>
    private void LoadSettings()
    {
        if (Stats.instance.currentZone == "surv")
        {
            if (Stats.instance.currentZoneNumber == 0)
            {
                _speedChange = Stats.instance.levelsConfig[Stats.instance.levelsConfig.Length - 2].itemsSpeedChange;
                _moveSpeed = Stats.instance.levelsConfig[Stats.instance.levelsConfig.Length - 2].itemsStartSpeed;
                _moveMaxSpeed = Stats.instance.levelsConfig[Stats.instance.levelsConfig.Length - 2].itemsMaxSpeed;
                updateSpeedTime = Stats.instance.levelsConfig[Stats.instance.levelsConfig.Length - 2].itemsTimeDelay;
            }
            else
            {
                _speedChange = Stats.instance.levelsConfig.Last().itemsSpeedChange;
                _moveSpeed = Stats.instance.levelsConfig.Last().itemsStartSpeed;
                _moveMaxSpeed = Stats.instance.levelsConfig.Last().itemsMaxSpeed;
                updateSpeedTime = Stats.instance.levelsConfig.Last().itemsTimeDelay;
            }
        }
        else
        {
            _speedChange = Stats.instance.levelsConfig[Stats.instance.currentLevel].itemsSpeedChange;
            _moveSpeed = Stats.instance.levelsConfig[Stats.instance.currentLevel].itemsStartSpeed;
            _moveMaxSpeed = Stats.instance.levelsConfig[Stats.instance.currentLevel].itemsMaxSpeed;
            updateSpeedTime = Stats.instance.levelsConfig[Stats.instance.currentLevel].itemsTimeDelay;
        }
    }

    /// <summary>
    /// Refills the four weight lists and the pill and bomb weights from the current level's config
    /// row. The lists are cleared first so repeated calls don't stack entries.
    /// </summary>
    private void GetItesRandoms()
    {
        badItemsRandom.Clear();
        goodItemsRandom.Clear();
        badNewItemsRandom.Clear();
        goodNewItemsRandom.Clear();
        badItemsRandom.AddRange(Stats.instance.levelsConfig[Stats.instance.currentLevel].itemsGoodRandoms);
        goodItemsRandom.AddRange(Stats.instance.levelsConfig[Stats.instance.currentLevel].itemsBadRandoms);
        badNewItemsRandom.AddRange(Stats.instance.levelsConfig[Stats.instance.currentLevel].itemsNewBadRandoms);
        goodNewItemsRandom.AddRange(Stats.instance.levelsConfig[Stats.instance.currentLevel].itemsNewGoodRandoms);
        pillItemsRandom = Stats.instance.levelsConfig[Stats.instance.currentLevel].pillFrequency;
        bombItemsRandom = Stats.instance.levelsConfig[Stats.instance.currentLevel].bombFrequency;
    }

    /// <summary>
    /// Level-indexed variant that fills only the two base lists and the pill and bomb weights.
    /// </summary>
    private void GetItesRandoms(int level)
    {
        badItemsRandom.Clear();
        goodItemsRandom.Clear();
        badItemsRandom.AddRange(Stats.instance.levelsConfig[level].itemsBadRandoms);
        goodItemsRandom.AddRange(Stats.instance.levelsConfig[level].itemsGoodRandoms);
        pillItemsRandom = Stats.instance.levelsConfig[level].pillFrequency;
        bombItemsRandom = Stats.instance.levelsConfig[level].bombFrequency;
    }

    /// <summary>
    /// Returns false once more than 3 minus the "shapka" hat level seconds have passed since the
    /// last reset, and restarts the timer at that moment; otherwise it returns true. At hat level 1
    /// the gap is 2 seconds. Because of this side effect, cor_Destroy evaluates it last in its
    /// condition.
    /// </summary>
    private bool Cooldown()
    {
        if (Time.time - timeCool > 3 - Stats.instance.hats.Find(c => c.name == "shapka").level)
        {
            timeCool = Time.time;
            return false;
        }
        return true;
    }

    /// <summary>
    /// One roll is reused for three checks in order: survival candy, equipped update, then the
    /// weighted list. The first check that matches returns.
    /// </summary>
    public void ChooseFood()
    {
        GetItesRandoms();
        float rand = Random.Range(0f, 100f + _randomOffset);

        // Merges every weight into goodItemsRandom in a fixed order: good, new good, pill, new
        // bad, bad, bomb. The order matters because the cumulative walk below maps consecutive
        // ranges of the roll to entries in this order.
        goodItemsRandom.AddRange(goodNewItemsRandom);
        goodItemsRandom.Add(new ItemsRandom("Med", pillItemsRandom));

        goodItemsRandom.AddRange(badNewItemsRandom);
        goodItemsRandom.AddRange(badItemsRandom);
        goodItemsRandom.Add(new ItemsRandom("Bomb", bombItemsRandom));

        randomBad = 0f;
        float acumRandom = 0f;

        if (Stats.instance.currentZone == "surv")
        {
            randomBad += 1f * ((GameController._currentTime / 60f) - (GameController._currentTime % 60f));

            // Candy can only appear after the first minute of survival time.
            if (GameController._currentTime > 60f)
            {
                HatsHolder candy = Stats.instance.hats.Find(c => c.name == "candy");
                int candyBonus = 1;
                if (candy.isBought && candy.Equipped)
                    candyBonus += candy.level + 1;

                float chance = 2.7f;

                // Example: with Game.counter 0 and a bought, equipped candy hat at level 1, the
                // bonus is 1 + 2 = 3. The threshold is then 1 × 2.7 × 3 = 8.1, so any roll under
                // 8.1 gives a candy.
                float candyChance = (Game.counter + 1) * chance * candyBonus;

                if (rand < candyChance)
                {
                    canCandyFall--;
                    SetTexture("candy");
                    _type = FoodType.GOOD;
                    return;
                }
            }
        }

        // A roll under 3 that the candy check did not claim becomes a random equipped update that
        // still has a count. The name is set to the update's plain name, without the "food_"
        // prefix, and the type to UPDATE.
        if (Stats.instance.updates.Any(c => c.isBought && c.Equipped && c.Count > 0) && rand < 3f)
        {
            List<UpdatesHolder> updResList = Stats.instance.updates.FindAll(c => c.isBought && c.Equipped && c.Count > 0);
            if (updResList.Count != 0)
            {
                int randomIndex = Random.Range(0, updResList.Count);
                string updateName = updResList[randomIndex].name;
                int updInd = _updatesAtlas.GetIndexByName(updateName);

                if (_sprite != null)
                {
                    _sprite.SetSprite(_updatesAtlas, updInd);
                }
                name = updateName;
                _type = FoodType.UPDATE;
                return;
            }
        }

        // Cumulative walk: with weights 30, 20 and 10, a roll of 40 passes 30, then reaches 50 >
        // 40 and picks the second entry. Names in either good texture list, or the pill name,
        // count as GOOD; all others, including the bomb, count as BAD.
        foreach (ItemsRandom item in goodItemsRandom)
        {
            acumRandom += item.random;

            if (acumRandom > rand)
            {
                _type = (_goodFoodTextures.Contains(item.name) || _newGoodFoodTextures.Contains(item.name) || _pillTexture.Contains(item.name) ? FoodType.GOOD : FoodType.BAD);
                SetTexture(item.name);
                return;
            }
        }
    }

    /// <summary>
    /// Starts the tap-removal animation by name, so that OnEnable can stop it by the same name.
    /// </summary>
    public void Destroy()
    {
        StartCoroutine("cor_Destroy");
    }

    /// <summary>
    /// The explosion and bomb sound happen only for bomb-named items whose magic animation is not
    /// playing. Either way, the eye effect is cleared and removal is deferred by one frame through
    /// cor_Annihilate.
    /// </summary>
    public void Annihilate()
    {
        if (name.Contains("Bomb") && !_magic.IsPlaying())
        {
            GameObject explosion = Instantiate(_bombEffect);
            explosion.transform.position = transform.position;
            AudioPlayer.instance.PlaySound(Sound.BOMB);
        }
        Cheburek.Instance.MagicEye(false);
        StartCoroutine("cor_Annihilate");
    }

    /// <summary>
    /// Flies from a random start deep in the scene (z -1800) to an end point at x -90, 90 or 0,
    /// following p(t) = a·t²/2 + v·t + p0. tempMoveSpeed freezes the shared speed at launch, so
    /// later speed changes don't affect this flight.
    /// </summary>
    private IEnumerator cor_Move()
    {
        float tempMoveSpeed = _moveSpeed;
        currentTransform = transform;
        currentTransform.position = new Vector3(Random.Range(-500, 500), -200f, -1800f);
        Vector3 position = currentTransform.position;
        // Random.Range with ints excludes the upper bound, so the values are 0, 1 or 2. A value of
        // 2 leaves sideCoef at 0 for a centre landing.
        int sideRandom = Random.Range(0, 3);
        float sideCoef = 0f;
        switch (sideRandom)
        {
            case 0:
                sideCoef = -90f;
                break;

            case 1:
                sideCoef = 90f;
                break;
        }
        Vector3 endPos = new Vector3(sideCoef, -400f, 0f);
        // Solves for the start velocity that puts the item exactly at endPos when t equals
        // _travelTime, given _acceleration.
        Vector3 velocity = (endPos - position - _acceleration * _travelTime * _travelTime / 2f) / _travelTime;
        int rotateZ = Random.Range(-50, 50);
        Color fadeColor = new Color(0f, 0f, 0f, 0f);
        float startTime = Time.time;
        float currentTime = Time.time - startTime;
        while (currentTime <= _travelTime)
        {
            currentTransform.Rotate(0f, 0f, rotateZ * Time.deltaTime * tempMoveSpeed);
            currentTransform.position = (_acceleration * currentTime * currentTime / 2f + velocity * currentTime + position);
            float progress = currentTime / _travelTime;
            fadeColor.a = Mathf.Lerp(-0.7f, 0.5f, progress);
            float scale = Mathf.Lerp(2f, 0.75f, progress);
            if (scale < 0f)
            {
                scale = 0f;
            }
            // Flight time runs faster by the speed factor: at speed 2, a 1-second _travelTime ends
            // after 0.5 real seconds. flytime accumulates the same scaled time.
            currentTime = (Time.time - startTime) * tempMoveSpeed;
            flytime += Time.deltaTime * tempMoveSpeed;
            // A tap counts only when no tip is shown, no hand hold or arrow button is active, the
            // bar is above 15% of Game.MAX_SCORE, and the level is not 0. The ray must also hit
            // this item's own collider.
            if ((Input.GetMouseButtonDown(0) && Stats.instance.currentTip == null
                && !Game.isHandHolding && !ArrowControl.buttonPushed)
                && Game.CurrentBar - 0.15f * Game.MAX_SCORE > 0 && Stats.instance.currentLevel != 0)
            {
                if (Physics.Raycast(GetInputRay(), out RaycastHit raycastHit, float.PositiveInfinity) && transform == raycastHit.collider.gameObject.transform)
                {
                    Cheburek.Instance.MagicEye(true);
                    StartCoroutine("cor_Destroy");
                    // With the "shapka" hat equipped and bought, the flight keeps going while
                    // cor_Destroy runs, so a converted item continues to fall. Otherwise this
                    // coroutine ends and cor_Destroy owns the removal.
                    if (Stats.instance.hats.Find(c => c.name == "shapka").Equipped && Stats.instance.hats.Find(c => c.name == "shapka").isBought)
                    {
                        yield return null;
                    }
                    else
                    {
                        yield break;
                    }
                }
            }
            yield return null;
            continue;
        }
        // An item that reaches its end point without being tapped away is removed.
        Annihilate();
        yield break;
    }

    /// <summary>
    /// Plays the magic animation and shrinks the item. For a BAD item with the "shapka" hat
    /// equipped and its cooldown elapsed, it shrinks over 0.2 s, returns to full size and becomes a
    /// random GOOD food from the current level with a nonzero weight. Otherwise it shrinks over 0.5
    /// s and is removed.
    /// </summary>
    private IEnumerator cor_Destroy()
    {
        _magic.gameObject.SetActive(true);
        _magic.PlayDefault();

        Transform myTransform = transform;
        float duration = 0.5f;
        float t = 0f;
        float currentTime = 0f;

        if (_type == FoodType.BAD && Stats.instance.hats.Find(c2 => c2.name == "shapka").Equipped && !Cooldown())
        {
            while (t <= 1f)
            {
                // Scale is 1 minus the previous frame's t. For example, after 0.25 s of a 0.5 s
                // shrink, t is 0.5, so the next frame draws the item at half size.
                t = Mathf.Lerp(1f, 0f, t);
                myTransform.localScale = new Vector3(t, t, 0f);

                currentTime += Time.deltaTime;
                t = currentTime / 0.2f;

                yield return null;
            }
            // Full size is restored because the converted item keeps flying in cor_Move.
            myTransform.localScale = new Vector3(1f, 1f, 1f);
            _type = FoodType.GOOD;
            List<ItemsRandom> goodItems = Stats.instance.levelsConfig[Stats.instance.currentLevel].itemsGoodRandoms.FindAll(c => c.random > 0);
            SetTexture(goodItems[Random.Range(0, goodItems.Count)].name);
            _magic.Stop();
            _magic.GetComponent<Renderer>().enabled = false;
            Cheburek.Instance.HatBlink();
            yield return null;
            Cheburek.Instance.MagicEye(false);
            yield break;
        }

        while (t <= 1f)
        {
            t = Mathf.Lerp(1f, 0f, t);
            myTransform.localScale = new Vector3(t, t, 0f);

            currentTime += Time.deltaTime;
            t = currentTime / duration;

            yield return null;
        }
        if (_magic.IsPlaying()) _magic.Stop();
        _magic.GetComponent<Renderer>().enabled = false;
        Annihilate();
        Cheburek.Instance.MagicEye(false);
    }

    /// <summary>
    /// While the button is held, the item follows the pointer in its own depth plane, remembering
    /// the last nonzero direction and the last nonzero per-frame distance. On release it flies off
    /// at 20 times that distance, toward a point 1000 units along that direction.
    /// </summary>
    private IEnumerator cor_Drag()
    {
        Vector3 mp = GetScreenInputPoint();
        float startZ = transform.position.z;
        // The depth is measured relative to the camera so that ScreenToWorldPoint returns a point
        // in the item's own z plane.
        mp.z = startZ - _camera.transform.position.z;
        Vector3 lastPoint = _camera.ScreenToWorldPoint(mp);
        Vector3 dir = Vector3.zero;
        float speed = 0;

        while (Input.GetMouseButton(0))
        {
            _sprite.color = Color.grey;

            mp = GetScreenInputPoint();
            mp.z = startZ - _camera.transform.position.z;
            mp = _camera.ScreenToWorldPoint(mp);
            Vector3 dPos = mp - lastPoint;
            Vector3 nDir = dPos.normalized;
            if (nDir != Vector3.zero)
            {
                dir = nDir;
            }
            float dist = Vector3.Distance(mp, lastPoint);
            if (dist > 0)
            {
                speed = dist;
            }

            transform.position = mp;

            lastPoint = mp;

            yield return null;
        }

        _magic.Stop();
        Cheburek.Instance.MagicEye(false);
        StartCoroutine(FlyAway(speed * 20f, dir * 1000f));
    }

    /// <summary>
    /// A throw slower than 50 falls back to 250 units/s straight along y. Duration is distance
    /// divided by speed, so 1000 units at 250 take 4 s, and the item is removed at the end.
    /// </summary>
    private IEnumerator FlyAway(float speed, Vector2 to)
    {
        Transform myTransform = transform;

        Vector2 from = myTransform.position;

        if (speed < 50f)
        {
            speed = 250f;
            to = new Vector2(from.x, from.y * -1000f);
        }

        float duration = Vector2.Distance(from, to) / speed;
        float t = 0f;
        float currentTime = 0f;
        while (t <= 1f)
        {
            Vector3 pos = Vector2.Lerp(from, to, t);
            pos.z = myTransform.position.z;
            myTransform.position = pos;

            currentTime += Time.deltaTime;
            t = currentTime / duration;

            yield return null;
        }

        Annihilate();
    }

    /// <summary>
    /// Waits one frame, raises onDestroyed with this item, then hands the object to
    /// Spawner.Destroy.
    /// </summary>
    private IEnumerator cor_Annihilate()
    {
        yield return null;
        if (onDestroyed != null)
        {
            onDestroyed(this);
        }
        Spawner.Destroy(gameObject);
    }

    /// <summary>
    /// On iPhone and Android the first touch is used, which needs at least one active touch.
    /// Elsewhere the mouse position is used.
    /// </summary>
    private Ray GetInputRay()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            return _camera.ScreenPointToRay(Input.GetTouch(0).position);
        }
        Vector3 mp = Input.mousePosition;
        mp.z = -5000f;
        return _camera.ScreenPointToRay(mp);
    }

    private Vector3 GetScreenInputPoint()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            return Input.GetTouch(0).position;
        }
        return Input.mousePosition;
    }

    /// <summary>
    /// Sets the object's name to "food_" plus the texture before any lookup, so the name changes
    /// even when the game atlas has no such sprite. "Star" is looked up in the star atlas and
    /// everything else in the game atlas.
    /// </summary>
    private void SetTexture(string texture)
    {
        int indx = -1;
        name = "food_" + texture;
        if (texture == "Star")
        {
            indx = _starAtlas.GetIndexByName(texture);

            if (_sprite != null)
            {
                _sprite.SetSprite(_starAtlas, indx);
            }
            return;
        }
        indx = _gameAtlas.GetIndexByName(texture);
        if (indx != -1)
        {
            if (_sprite != null)
            {
                _sprite.SetSprite(_gameAtlas, indx);
            }
            return;
        }
    }

    /// <summary>
    /// Makes a GOOD item with one of the five tablet textures chosen at random.
    /// </summary>
    internal void SetStrar()
    {
        _type = FoodType.GOOD;
        SetTexture(_tabletTextures[Random.Range(0, (_tabletTextures.Length))]);
    }

    internal void SetBomb()
    {
        _type = FoodType.BAD;
        SetTexture("Bomb");
    }

    internal void SetApple()
    {
        _type = FoodType.GOOD;
        SetTexture("Apple");
    }

    internal void SetKed()
    {
        _type = FoodType.BAD;
        SetTexture("Keds");
    }

    internal void SetPill()
    {
        _type = FoodType.GOOD;
        SetTexture("Med");
    }

    /// <summary>
    /// The second SetTexture call wins, so the item ends as a GOOD candy named "food_candy".
    /// </summary>
    internal void SetCandy()
    {
        _type = FoodType.GOOD;
        SetTexture("Med");
        SetTexture("candy");
    }
}
