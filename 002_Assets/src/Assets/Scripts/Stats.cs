/*
 * Holds persistent game progress and level configuration in a singleton that survives scene loads.
 * Awake optionally wipes PlayerPrefs, keeps the first instance, and loads stars, reached levels
 * and level unlock flags. Start then loads purchases, money, inventory and achievement counters.
 * Levels use a flat index of level + zone * 16, which levelsConfig and the Stars, Score and
 * LevelIsOpen keys all share. Most setters write through to PlayerPrefs and save immediately. The
 * serializable helper classes carry per-level settings, tasks, tips, item weights and shop entries
 * edited in the inspector.
 */
using Assets.Scripts;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Per-level tuning edited in the inspector; the fields marked HideInInspector are still serialized
/// but not shown there.
/// </summary>
[System.Serializable]
public class LevelParamets
{
    [SerializeField]
    public float magic;
    [SerializeField]
    public float itemsStartSpeed;
    [SerializeField]
    public float itemsTimeDelay;
    [SerializeField]
    public float itemsSpeedChange;
    [SerializeField]
    public float itemsMaxSpeed;
    [SerializeField]
    public float itemsFrequency;
    [HideInInspector]
    public float goodItemsFrequency;
    [HideInInspector]
    public float badItemsFrequency;
    [SerializeField]
    public int bombFrequency;
    [SerializeField]
    public int pillFrequency;
    [SerializeField]
    public string levelName;
    [SerializeField]
    public bool withEgg;
    [SerializeField]
    public bool withWater;
    [SerializeField]
    public bool withHand;
    [SerializeField]
    public int taskItemCount;
    [HideInInspector]
    public string taskItemName;
    [SerializeField]
    public float waterFrequency;
    [SerializeField]
    public float handFrequencyFrom;
    [SerializeField]
    public float handFrequencyTo;
    [SerializeField]
    public List<ItemsRandom> itemsGoodRandoms;
    [SerializeField]
    public List<ItemsRandom> itemsBadRandoms;
    [SerializeField]
    public List<ItemsRandom> itemsNewGoodRandoms;
    [SerializeField]
    public List<ItemsRandom> itemsNewBadRandoms;
    [HideInInspector]
    public int goodItemsFrequencyPercent;
    [HideInInspector]
    public int badItemsFrequencyPercent;

    [SerializeField]
    public TipSettings tipText;
    [SerializeField]
    public List<TaskSettings> tasksList;
    [SerializeField]
    public int itemsToWin;
    [SerializeField]
    public int roundTime;

    [SerializeField]
    public bool isOpen;
    /// <summary>
    /// Texture names used to seed the weight lists. Field initializers run before the constructor
    /// body, so these arrays are already filled when it reads them.
    /// </summary>
    private string[] _badFoodTextures = new[] {
        "Battery" , "Ball"    , "Ball2" , "Bolt" , "Book"  , "Ceys"      , "Cup"    ,
        "Flash_Light"  , "Hat"  , "Keds"   , "Lamp" , "Mashroom2" , "Phone"
    };

    private string[] _goodFoodTextures = new[] {
        "Apple",         "Banan",  "Berry",  "Burger", "Cake",  "Candy", 
        "Cheese",    "Chicken", "Corn",  "Croissant", "Cucumber", "Dount",
        "Fries", "Good", "Omlet", "Pear", "Strawberry",  "Tomat",
        "Watermeloun",
    };

    private string[] _newBadFoodTextures = new[]
    { "ball", "binokl",  "crab"  , "energy" , "glasses", "lopata",  "mask",
      "tapok" 
    };

    private string[] _newGoodFoodTextures = new[] {
        "chokko"  , "coconat" , "hotdog", "icecream", "makarone1",
        "makarone2",  "penaple"
    };

    /// <summary>
    /// Builds one ItemsRandom with weight 0 per texture name for each of the four lists, so a fresh
    /// config lists every item with no chance set; itemsGoodRandoms, for example, starts with 19
    /// entries.
    /// </summary>
    public LevelParamets()
    {
        itemsGoodRandoms = new List<ItemsRandom>();
        itemsBadRandoms = new List<ItemsRandom>();

        itemsNewBadRandoms = new List<ItemsRandom>();
        itemsNewGoodRandoms = new List<ItemsRandom>();

        foreach ( var newGoodFoodTexture in _newGoodFoodTextures )
        {
            itemsNewGoodRandoms.Add( new ItemsRandom(newGoodFoodTexture, 0));
        }

        foreach ( var newBadFoodTexture in _newBadFoodTextures )
        {
            itemsNewBadRandoms.Add(new ItemsRandom( newBadFoodTexture, 0));
        }

        foreach ( var goodFoodTexture in _goodFoodTextures )
        {
            itemsGoodRandoms.Add( new ItemsRandom(goodFoodTexture, 0));
        }
        foreach ( var badFoodTexture in _badFoodTextures )
        {
            itemsBadRandoms.Add(new ItemsRandom( badFoodTexture, 0));
        }
    }

}

[System.Serializable]
public class TaskSettings
{

    [SerializeField]
    public string _taskItemName;
    [SerializeField]
    public int _count;
}

[System.Serializable]
public class TipSettings
{
    [SerializeField]
    public string _tipText;
}

[System.Serializable]
public class Item
{
    [SerializeField]
    public string name;
    [SerializeField]
    public string text;
    [SerializeField]
    public string title;
}

/// <summary>
/// Pairs an item name with its random weight; the name is hidden in the inspector, so only the
/// weight is edited there.
/// </summary>
[System.Serializable]
public class ItemsRandom
{
    [SerializeField]
    public float random;

    [HideInInspector]
    public string name;

    /// <summary>
    /// Kept private; Clone uses it to copy both fields into a new instance.
    /// </summary>
    private ItemsRandom() {}

    /// <summary>
    /// The int weight is stored into the float field.
    /// </summary>
    public ItemsRandom(string name , int random)
    {
        this.name = name;
        this.random = random;
    }

    internal ItemsRandom Clone()
    {
        return new ItemsRandom(){name = this.name ,random = this.random};
    }
}

[System.Serializable]
class TipPopup
{
    [SerializeField] private TipType _myProperty;
    [SerializeField] private GameObject _tipPrefab;
}

/// <summary>
/// Only the first instance to run Awake becomes instance and lives across scene loads.
/// </summary>
public class Stats : MonoBehaviour
{
    #region SerializeFields

    [SerializeField]
    public bool clearAllData;

    [SerializeField]
    public float Version;

    [SerializeField]
    private List<Tip> _tips;

    [SerializeField]
    public LevelParamets[] levelsConfig;

    [SerializeField]
    public List<string> smsPrice = new List<string>() { string.Empty , string.Empty , string.Empty , string.Empty };

    [SerializeField]
    public int currentZoneNumber = 3;

    [SerializeField]
    public int[] survivalKoef;

    [SerializeField]
    public float currentItemsSpeed;

    [SerializeField]
    public int currentLevel;

    [SerializeField]
    public string currentZone;

    [SerializeField]
    public bool isLowQuality;

    /// <summary>
    /// One reached level per zone, reallocated in Awake with zoneCount slots and filled from keys
    /// reachedLevel0, reachedLevel1 and so on.
    /// </summary>
    [SerializeField]
    private int[] reachedLevel;

    [SerializeField]
    private int money;

    [SerializeField]
    private List<int> starsForZone;

    /// <summary>
    /// One entry per level in flat index order, plus two trailing entries read from fixed keys in
    /// Awake.
    /// </summary>
    [SerializeField]
    private List<int> starsForLevel;

    [SerializeField]
    public List<HatsHolder> hats;

    [SerializeField]
    public List<UpdatesHolder> updates;

    [SerializeField]
    public List<Achivment> achivments;
        
    [SerializeField]
    public bool openAllLevels;

    [SerializeField]
    public int zoneCount;

    [SerializeField]
    public bool enableArrowControl;

    [SerializeField]
    private List<TipPopup> tips;
    #endregion

    #region Fields

    /// <summary>
    /// Star total that CheckForAllStars compares against.
    /// </summary>
    private const int ALLSTARS = 96;

    public string[] achivmentsRus;

    public Dictionary<string , Achivment> achivmentsDictionary;

    /// <summary>
    /// Survival purchase flag per zone, indexed by currentZoneNumber and loaded in Start from keys
    /// Surv0Buy and Surv1Buy.
    /// </summary>
    public bool[] buySurv = new bool[2];

    public bool buyZone2;

    public bool chooseMenuOrLevels;

    public Tip currentTip;

    [SerializeField]
    public int countCandyToBuy;

    [SerializeField]
    public bool isPurchasing;

    [HideInInspector]
    public bool needAnimatemenu = true;

    [SerializeField]
    public bool paidVersion;

    /// <summary>
    /// Excluded from serialization, so it starts true on every new instance.
    /// </summary>
    [System.NonSerialized]
    public bool _firstLaunch = true;

    public List<Item> itemsList;

    public string lvlTxt = "級別 "; // Level
    public string survTxt = "生存"; // SURVIVAL
    public string survDescTxt = "Попробуйте продержаться!"; // Try to endure!

    public string highscoreTxt = "最高分: "; // "High score: ";
    public string taskTxt = "吃它来完成这个级别:"; // "Eat it to complete level:";

    #endregion

    #region Properties

    /// <summary>
    /// Reads and writes the entry for currentZoneNumber. Setting a value equal to
    /// StarsForLevel.Count also increments an achievement counter before the value is saved.
    /// </summary>
    public int ReachedLevel
    {
        get { return reachedLevel[currentZoneNumber]; }
        set
        {
            reachedLevel[currentZoneNumber] = value;

            if (value == StarsForLevel.Count)
            {
                achivments.Find(c => c.name == "一切都吃过").CurrentCounter++;
            }

            if (currentZoneNumber == 0)
            {
                PlayerPrefs.SetInt("reachedLevel" + 0, reachedLevel[0]);
                PlayerPrefs.Save();
            }
            else
            {
                PlayerPrefs.SetInt("reachedLevel" + 1, reachedLevel[1]);
                PlayerPrefs.Save();
            }
        }
    }

    public List<int> StarsForLevel
    {
        get { return starsForLevel; }
        set { starsForLevel = value; }
    }

    public List<int> StarsForZone
    {
        get { return starsForZone; }
        set { starsForZone = value; }
    }

    /// <summary>
    /// Only Awake assigns it, on the first instance.
    /// </summary>
    public static Stats instance { get; private set; }

    #endregion

    #region Methods

    /// <summary>
    /// Marks survival as bought for the current zone, spends 100 money through SetMoney, and
    /// persists the flag under the key that Start reads back.
    /// </summary>
    public void BuySurv()
    {
        buySurv[currentZoneNumber] = true;
        instance.SetMoney(-100);
        PlayerPrefs.SetInt("Surv" + currentZoneNumber + "Buy", 1);
        PlayerPrefs.Save();
    }

    public void BuyLevel()
    {
        buySurv[currentZoneNumber] = true;
        instance.SetMoney(-100);
        PlayerPrefs.SetInt("Surv" + currentZoneNumber + "Buy", 1);
        PlayerPrefs.Save();

    }

    /// <summary>
    /// The PlayerPrefs reset and seeding run before the singleton check, so a duplicate instance
    /// also performs them before destroying itself.
    /// </summary>
    private void Awake()
    {
        if (clearAllData)
        {
            PlayerPrefs.DeleteAll();
        }

        if ( PlayerPrefs.GetInt("isFirstLaunch") == 0)
        {
            PlayerPrefs.SetInt("isFirstLaunch" , 1 );
        }

        // Levels 0 and 16, the first levels of zones 0 and 1, are always marked open;
        // LoadLevelsActive applies the same rule.
        PlayerPrefs.SetInt("LevelIsOpen" + 0 , 1);
        PlayerPrefs.SetInt("LevelIsOpen" + (16) , 1);
        PlayerPrefs.Save();

        // A second Stats destroys its own object and returns, so the first instance and its loaded
        // state remain the single source.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        needAnimatemenu = true;
        currentLevel = 0;

        DontDestroyOnLoad(gameObject);

        starsForZone = new List<int>();
        starsForLevel = new List<int>();

        // Loads (zoneCount - 1) * 16 level stars. With zoneCount 3, the loop runs i = 0..31 and
        // reads Stars0 to Stars31.
        for (int i = 0; i <= (zoneCount -1) * 16 -  1; i++)
        {
            StarsForLevel.Add(PlayerPrefs.GetInt("Stars" + i, 0));
        }

        // Two more entries come from fixed keys, giving 34 entries for zoneCount 3;
        // CheckForAllStars leaves these last two out.
        StarsForLevel.Add(PlayerPrefs.GetInt("Stars" + (32), 0));
        StarsForLevel.Add(PlayerPrefs.GetInt("Stars" + (33), 0));

        reachedLevel = new int[zoneCount];

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        for (int i = 0; i < zoneCount; i++)
        {
            reachedLevel[i] = PlayerPrefs.GetInt("reachedLevel" + i, 0);
        }

        // Any nonzero Controls value turns arrow control on.
        enableArrowControl = PlayerPrefs.GetInt("Controls", 0) == 0 ? false : true;

        // Relies on levelsConfig already being deserialized; it only updates isOpen on the
        // existing entries.
        LoadLevelsActive();
    }

    /// <summary>
    /// Runs after Awake on the kept instance and loads the remaining persisted state, overwriting
    /// inspector values for the inventory and achievement fields.
    /// </summary>
    void Start()
    {
        buyZone2 = PlayerPrefs.GetInt("buyZone2", 0) == 0 ? false : true;

        for (int i = 0; i < buySurv.Length; i++)
        {
            buySurv[i] = PlayerPrefs.GetInt("Surv" + i + "Buy", 0) == 1;
        }

        // The NextLevel key is reset to 0 at every start.
        PlayerPrefs.SetInt("NextLevel", 0);
        money = PlayerPrefs.GetInt("money", 0);
        LoadInvetnory();

        // Each achievement's counter and sold flag are keyed by its name, so names must stay
        // unique and unchanged for saved progress to load.
        foreach (var achivment in achivments)
        {
            achivment.CurrentCounter = PlayerPrefs.GetInt(achivment.name, 0);
            achivment.IsSold = PlayerPrefs.GetInt(achivment.name + "isSold", 0) == 0 ? false : true;
        }
    }

    public string GetAchivmentIdByLocalizedName(string rusName)
    {
        return instance.achivments.Find(c => c.name == "10 in a row").name;
    }

    /// <summary>
    /// One-time grant guarded by the GetPaid key. The first call adds 100 money and writes count,
    /// bought and equipped keys for four items, using the same name-plus-suffix scheme that
    /// LoadInvetnory reads. Later calls do nothing.
    /// </summary>
    private void SetPaidVersion()
    {
        int paid = PlayerPrefs.GetInt("GetPaid", 0);
        if (paid == 0)
        {
            SetMoney(100);
            {
                PlayerPrefs.SetInt("GetPaid", 1);
                PlayerPrefs.SetInt("shapkalevel", 1);
                PlayerPrefs.SetInt("shapkaisBought", 1);
                PlayerPrefs.SetInt("shapkaisEquipped", 1);

                PlayerPrefs.SetInt("lifecount", 20);
                PlayerPrefs.SetInt("lifeisBought", 1);
                PlayerPrefs.SetInt("lifeisEquipped", 1);

                PlayerPrefs.SetInt("slowcount", 20);
                PlayerPrefs.SetInt("slowisBought", 1);
                PlayerPrefs.SetInt("slowisEquipped", 1);

                PlayerPrefs.SetInt("umbrellacount", 10);
                PlayerPrefs.SetInt("umbrellaisBought", 1);
                PlayerPrefs.SetInt("umbrellaisEquipped", 0);

                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// Writes each hat's level and each upgrade's count, together with their bought and equipped
    /// flags, under name-plus-suffix keys, then saves once at the end.
    /// </summary>
    public void SaveInvetnory()
    {
        foreach (HatsHolder hat in hats)
        {
            // Also stores each name under a key equal to itself; LoadInvetnory does not read this
            // entry.
            PlayerPrefs.SetString(hat.name, hat.name);
            PlayerPrefs.SetInt(hat.name + "level", hat.Level);
            PlayerPrefs.SetInt(hat.name + "isBought", hat.isBought ? 1 : 0);
            PlayerPrefs.SetInt(hat.name + "isEquipped", hat.Equipped ? 1 : 0);
        }

        foreach (UpdatesHolder updatesHolder in updates)
        {
            PlayerPrefs.SetString(updatesHolder.name, updatesHolder.name);
            PlayerPrefs.SetInt(updatesHolder.name + "count", updatesHolder.Count);
            PlayerPrefs.SetInt(updatesHolder.name + "isBought", updatesHolder.isBought ? 1 : 0);
            PlayerPrefs.SetInt(updatesHolder.name + "isEquipped", updatesHolder.Equipped ? 1 : 0);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Mirror of SaveInvetnory that sets the backing fields directly. Missing keys default to 0, so
    /// a new player has level 0, count 0, and nothing bought or equipped.
    /// </summary>
    public void LoadInvetnory()
    {
        foreach (HatsHolder hat in hats)
        {
            hat.level = (PlayerPrefs.GetInt(hat.name + "level", 0));
            hat.isBought = PlayerPrefs.GetInt(hat.name + "isBought", 0) == 0 ? false : true;
            hat.Equipped = PlayerPrefs.GetInt(hat.name + "isEquipped", 0) == 0 ? false : true;
        }

        foreach (UpdatesHolder updatesHolder in updates)
        {
            updatesHolder.count = (PlayerPrefs.GetInt(updatesHolder.name + "count", 0));
            updatesHolder.isBought = PlayerPrefs.GetInt(updatesHolder.name + "isBought", 0) == 0 ? false : true;
            updatesHolder.Equipped = PlayerPrefs.GetInt(updatesHolder.name + "isEquipped", 0) == 0 ? false : true;
        }
    }

    /// <summary>
    /// The best survival time is kept per zone, under SurvTime followed by the zone number.
    /// </summary>
    public int GetHighTimeForScore()
    {
        return PlayerPrefs.GetInt("SurvTime" + this.currentZoneNumber, 0);
    }

    public void SetHighTimeForScore(int time)
    {
        PlayerPrefs.SetInt("SurvTime" + this.currentZoneNumber, time);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Persists every zone's reached level; reachedLevel must hold zoneCount entries, as Awake
    /// allocates.
    /// </summary>
    public void SaveReached()
    {
        for (int i = 0; i < zoneCount; i++)
        {
            PlayerPrefs.SetInt("reachedLevel" + i, reachedLevel[i]);
            PlayerPrefs.Save();
        }
    }

    public int GetLevelStarsByNumber()
    {
        return starsForLevel[currentLevel];
    }

    public int GetLevelStarsByNumber( int numberLevel )
    {
        return starsForLevel[numberLevel];
    }

    /// <summary>
    /// Keeps only the best result: stars are stored and saved only when they beat the current
    /// value, so replaying with fewer stars changes nothing.
    /// </summary>
    public void SetStarsForLeve( int numberLevel , int stars )
    {
        if ( stars > starsForLevel[numberLevel])
        {
            starsForLevel[numberLevel] = stars;
            PlayerPrefs.SetInt("Stars" + numberLevel , stars);
            PlayerPrefs.Save();
        }
    }

    public int GetZoneStarsByNumber(int numberZone)
    {
        return starsForZone[numberZone];
    }

    public List<TaskSettings> GetTaskList()
    {
        return levelsConfig[currentLevel].tasksList;
    }

    /// <summary>
    /// Sums the zone's 16 per-level scores plus its survival score. For zone 1 it reads Score16 to
    /// Score31 and ScoreSurv1, and missing keys count as 0.
    /// </summary>
    internal int GetScoreForZone(int zoneNumber)
    {
        int allScore = 0;

        for (int i = 0; i < 16 ; i++)
        {
            allScore += PlayerPrefs.GetInt("Score" + (i + (zoneNumber*16)), 0);
        }
        allScore += PlayerPrefs.GetInt("ScoreSurv" + zoneNumber, 0);

        return allScore;
    }

    /// <summary>
    /// Unlike CheckForAllStars, this includes the two trailing entries.
    /// </summary>
    internal int GetAllStars()
    {
        return this.starsForLevel.Sum();
    }

    internal int GetMoney()
    {
        return money;
    }

    /// <summary>
    /// Adds the delta (negative to spend) and saves the new total under the money key immediately.
    /// </summary>
    internal void SetMoney(int moneyAdd)
    {
        money += moneyAdd;
        PlayerPrefs.SetInt("money", money);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Rebuilds the dictionary on every call, keyed by achievement name; Dictionary.Add throws if
    /// two achievements share a name.
    /// </summary>
    public Dictionary<string, Achivment> GetAchivments()
    {
        achivmentsDictionary = new Dictionary<string, Achivment>();
        foreach (var achivment in achivments)
        {
            achivmentsDictionary.Add(achivment.name, achivment);
        }

        return achivmentsDictionary;
    }

    public List<Achivment> GetFinishedAchivments()
    {
        return achivments.FindAll(ach => ach.IsGet);
    }

    /// <summary>
    /// Returns at the first closed level among all configs except the last two. The counter goes up
    /// only when all of them are open, and it rises by one on every such call.
    /// </summary>
    public void CheckForAllCOmplete()
    {
        for (int i = 0; i < levelsConfig.Length - 2; i++)
        {
            if (!levelsConfig[i].isOpen)
            {
                return;
            }
        }
        achivments.Find(c => c.name == "一切都吃过").CurrentCounter++;
    }

    /// <summary>
    /// Adds the stars of every level except the two trailing entries, and bumps the achievement
    /// only when the total equals ALLSTARS exactly.
    /// </summary>
    public void CheckForAllStars()
    {
        int count = 0;
        for (int i = 0; i < StarsForLevel.Count - 2; i++)
        {
            count += StarsForLevel[i];
        }

        if (count == ALLSTARS)
        {
            achivments.Find(c => c.name == "星级熟食店").CurrentCounter++;
        }

    }

    /// <summary>
    /// Counts eaten items toward achievements by food type and by substrings of the food object's
    /// name; a name containing Strawberry, for example, bumps three counters. Every name looked up
    /// must exist in achivments, because List.Find returns null otherwise.
    /// </summary>
    internal void CheckForAchivments(FlyingFood food)
    {
        if (food.foodType == FoodType.GOOD)
        {
            achivments.Find(c => c.name == "优秀军团").CurrentCounter++;
        
            if (food.name.Contains("Strawberry"))
            {
                achivments.Find(c => c.name == "草莓").CurrentCounter++;
                achivments.Find(c => c.name == "100草莓").CurrentCounter++;
                achivments.Find(c => c.name == "1001草莓").CurrentCounter++;
            }

            if (food.name.Contains("Med"))
            {
                achivments.Find(c => c.name == "疗愈").CurrentCounter++;
                achivments.Find(c => c.name == "神丹妙药").CurrentCounter++;
            }
        }
        else if (food.foodType == FoodType.BAD)
        {
            achivments.Find(c => c.name == "糟糕的50").CurrentCounter++;
            achivments.Find(c => c.name == "数以百计的痛苦").CurrentCounter++;

            if (food.name.Contains("Bomb"))
            {
                achivments.Find(c => c.name == "热情似火").CurrentCounter++;
            }

            // Keds and Ball2 feed the same achievement, each passing its own item name. Both
            // checks run, so a name containing both strings calls it twice.
            if (food.name.Contains("Keds"))
            {
                achivments.Find(c => c.name == "足球运动员").CurrentCounterWithDiffItes( "Keds" );
            }
            if (food.name.Contains("Ball2"))
            {
                achivments.Find(c => c.name == "足球运动员").CurrentCounterWithDiffItes( "Ball2");
            }
        }
    }

    /// <summary>
    /// Only exact values match, so a streak climbing one by one past 10, 25 and 50 triggers each
    /// counter once on the way.
    /// </summary>
    internal void CheckForCombo( int _combo )
    {
        if ( _combo == 10)
        {
            achivments.Find(c => c.name == "10个在一排").CurrentCounter++;
        }
        if (_combo == 25)
        {
            achivments.Find(c => c.name == "连续25").CurrentCounter++;
        }
        if (_combo == 50)
        {
            achivments.Find(c => c.name == "连续50").CurrentCounter++;
        }
    }


    /// <summary>
    /// Enumerable.Single throws unless exactly one configured tip has this type. The matching tip
    /// becomes currentTip, is flagged as shown, and is instantiated as a copy.
    /// </summary>
    public void Show( TipType tip)
    {
        var t = _tips.Single( t1 => t1._type == tip );
        this.currentTip = t;
        t.isShownOnce = true;
        Instantiate( t );
    }

    /// <summary>
    /// Static, so the shown flags outlive any one Stats instance and last for the whole run; the
    /// array is allocated once, lazily, on the first level load.
    /// </summary>
    private static bool[][] tipShown;

    private void OnLevelWasLoaded(int levelNo)
    {
        if (tipShown == null)
        {
            // One row per level config and one column per tip, so TipType values passed to
            // WasShown and SetTipShown must be below _tips.Count.
            tipShown = new bool[levelsConfig.Length][];

            for (int i = 0; i < tipShown.Length; i++)
            {
                tipShown[i] = new bool[_tips.Count];
            }
        }
    }

    /// <summary>
    /// Reads the flag for currentLevel; tipShown stays null until a level has been loaded.
    /// </summary>
    public bool WasShown( TipType tt )
    {
       return tipShown[currentLevel][(int)tt];
    }

    public void SetTipShown(TipType tt)
    {
        tipShown[currentLevel][(int) tt] = true;

        // Tip t10 is marked in every level's row, so once shown it counts as shown everywhere.
        if (tt == TipType.t10)
        {
            foreach (bool[] levelTipShown in tipShown)
            {
                levelTipShown[(int)tt] = true;
            }
        }
    }

    /// <summary>
    /// Survival is available when ReachedLevel equals 16 * currentZoneNumber - 1 (15 for zone 1),
    /// or when this zone's survival was bought.
    /// </summary>
    internal bool CheckSurvActive()
    {
        if (ReachedLevel == (16*currentZoneNumber) - 1 || buySurv[currentZoneNumber])
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A level is open if its LevelIsOpen key is nonzero or its index is 0 or 16.
    /// </summary>
    private void LoadLevelsActive()
    {
        for (int i = 0; i < levelsConfig.Length; i++)
        {
            levelsConfig[i].isOpen = (PlayerPrefs.GetInt("LevelIsOpen" + (i) , 0) != 0 ) || ( i == 0 || i == 16);
        }
    }

    /// <summary>
    /// Maps zone and level to the flat index; zone 1, level 3 reads levelsConfig[19].
    /// </summary>
    internal bool GetLevelActive(int zone, int level)
    {
        return levelsConfig[level + (zone * 16)].isOpen;
    }

    /// <summary>
    /// Treats currentLevel as a flat index and opens the next level, so currentLevel must not be
    /// the last config's index.
    /// </summary>
    internal void SetNextLevelActive()
    {
        levelsConfig[currentLevel + 1].isOpen = true;
        PlayerPrefs.SetInt("LevelIsOpen" + (currentLevel + 1), 1);
        PlayerPrefs.Save();
    }

    internal void SetLevelActive( int zone, int level )
    {
        levelsConfig[level + (zone*16)].isOpen = true;
        PlayerPrefs.SetInt("LevelIsOpen" + (level + (zone * 16)), 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Opens the level after the given one; zone 0, level 4 opens index 5.
    /// </summary>
    internal void BuyLevelActive(int zone, int level)
    {
        levelsConfig[level + 1 + (zone * 16)].isOpen = true;
        PlayerPrefs.SetInt("LevelIsOpen" + (level + 1 + (zone * 16)), 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Sets the same flag and key as BuySurv, but without charging money.
    /// </summary>
    internal void SetSurvActive()
    {
        buySurv[currentZoneNumber] = true;
        PlayerPrefs.SetInt("Surv" + currentZoneNumber + "Buy" , 1);
        PlayerPrefs.Save();
    }

    #endregion
}

/// <summary>
/// Consumable shop entry. Count wraps the count field, and the public price field is serialized as
/// well.
/// </summary>
[System.Serializable]
public class UpdatesHolder
{
    [SerializeField]
    public bool isBought;

    [SerializeField]
    public bool Equipped;

    [SerializeField]
    public int count;

    public int price;

    [SerializeField]
    public string name;

    public int Count
    {
        get { return count; }
        set { count = value; }
    }
}

/// <summary>
/// Shop hat entry with level, bought, equipped and usable flags; Level wraps the level field.
/// </summary>
[System.Serializable]
public class HatsHolder
{
    [SerializeField]
    public bool isBought;

    [SerializeField]
    public bool Equipped;
    
    [SerializeField]
    public bool canUse;

    [SerializeField]
    public int level;

    public int Level
    {
        get { return level; }
        set { level = value; }
    }

    public int price;

    [SerializeField]
    public string name;
}
