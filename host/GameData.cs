// Stats' inspector data, in one place: the 34 levels (32 in zones 0 and 1, then the survival
// settings of zone 0 and zone 1), hats, updates, the 16 achievements, items, and the Tip prefabs.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Content
{
    /// <summary>
    /// One prefab for each TipType from 0 to 20, filled in by RegisterData. BuildStats copies the
    /// list into every Stats it makes.
    /// </summary>
    public static List<Tip> Tips = new List<Tip>();

    /// <summary>
    /// BuildStats reads these five strings at a time. The fourth and fifth entries must parse as
    /// int, or int.Parse throws.
    /// </summary>
    static readonly string[] _achievements =
    {
        // name, localised name, what it asks, count to get, reward
        "草莓", "草莓", "吃一个草莓", "1", "50",
        "100草莓", "100个草莓", "吃100个草莓", "100", "300",
        "1001草莓", "1001个草莓", "吃1001个草莓", "1001", "1000",
        "10个在一排", "10个在一排", "连续吃10个好食物", "1", "100",
        "连续25", "连续25", "连续吃25个好食物", "1", "200",
        "连续50", "连续50", "连续吃50个好食物", "1", "400",
        "优秀军团", "优秀军团", "吃1000个好食物", "1000", "500",
        "糟糕的50", "糟糕的50", "吃50个坏东西", "50", "100",
        "数以百计的痛苦", "数以百计的痛苦", "吃500个坏东西", "500", "300",
        "热情似火", "热情似火", "吞下10个炸弹", "10", "200",
        "疗愈", "疗愈", "吃一颗药丸", "1", "50",
        "神丹妙药", "神丹妙药", "吃20颗药丸", "20", "200",
        "足球运动员", "足球运动员", "吃一只球鞋和一个足球", "2", "150",
        "不能碰这个", "不能碰这个", "从手中逃脱", "1", "100",
        "一切都吃过", "一切都吃过", "打开所有级别", "1", "1000",
        "星级熟食店", "星级熟食店", "在所有级别获得三颗星", "1", "2000",
    };

    /// <summary>
    /// Each name here and in _bad must match an entry in a level's good or bad random lists, or
    /// Weight throws.
    /// </summary>
    static readonly string[] _good = { "Apple", "Banan", "Berry", "Burger", "Cake", "Cheese", "Chicken", "Corn", "Strawberry", "Tomat", "Pear", "Fries" };
    static readonly string[] _bad = { "Battery", "Ball", "Ball2", "Bolt", "Book", "Cup", "Keds", "Phone" };

    static partial void RegisterData()
    {
        // Casts 0 to 20 to TipType, one tip prefab each.
        Tips = Enumerable.Range(0, 21).Select(i => TipPrefab((TipType)i)).ToList();
    }

    // The Stats object of the "menu" scene with all its data.
    public static Stats BuildStats()
    {
        Stats stats = Obj("Stats").AddComponent<Stats>();
        stats.Version = 1.0f;
        stats.zoneCount = 3;
        stats.survivalKoef = new int[0];
        stats.currentZone = "";
        Set(stats, "_tips", new List<Tip>(Tips));
        // Indexes 0 to 33 go through Level, so levelsConfig[i] describes level i.
        stats.levelsConfig = Enumerable.Range(0, 34).Select(Level).ToArray();
        stats.hats = new List<HatsHolder>
        {
            new HatsHolder { name = "shapka", price = 300 },
            new HatsHolder { name = "krug", price = 500 },
            new HatsHolder { name = "ship", price = 700 },
            new HatsHolder { name = "candy", price = 400 },
        };
        stats.updates = new List<UpdatesHolder>
        {
            new UpdatesHolder { name = "life", price = 200 },
            new UpdatesHolder { name = "slow", price = 150 },
            new UpdatesHolder { name = "umbrella", price = 150 },
            new UpdatesHolder { name = "light", price = 100 },
        };
        stats.achivments = new List<Achivment>();
        List<string> localised = new List<string>();
        // Steps 0, 5, 10 and so on, so index i / 5 numbers the achievements 0 to 15.
        for (int i = 0; i < _achievements.Length; i += 5)
        {
            Achivment a = new Achivment
            {
                name = _achievements[i], id = _achievements[i], text = _achievements[i + 2], index = i / 5,
                currentCountToGet = int.Parse(_achievements[i + 3]), achievmentPrice = int.Parse(_achievements[i + 4]),
            };
            // Only one achievement, picked by its name, gets the item names Keds and Ball2; every
            // other one gets an empty list.
            Set(a, "differentItemsList", a.name == "足球运动员" ? new List<string> { "Keds", "Ball2" } : new List<string>());
            stats.achivments.Add(a);
            localised.Add(_achievements[i + 1]);
        }
        stats.achivmentsRus = localised.ToArray();
        stats.itemsList = new List<Item>
        {
            new Item { name = "shapka", title = "帽子", text = "点击飞行的坏食物把它变成好食物。" },
            new Item { name = "krug", title = "救生圈", text = "水涨起来时你会漂浮。" },
            new Item { name = "ship", title = "船长帽", text = "手会放开你。" },
            new Item { name = "candy", title = "糖果帽", text = "生存模式中落下更多的糖果。" },
            new Item { name = "life", title = "生命", text = "多一次机会。" },
            new Item { name = "slow", title = "慢", text = "食物飞得更慢。" },
            new Item { name = "umbrella", title = "雨伞", text = "挡住坏东西。" },
            new Item { name = "light", title = "闪电", text = "烧掉飞行的坏东西。" },
        };
        return stats;
    }

    // Level i (0..31 in zones 0 and 1; 32 and 33 the survival settings of zone 0 and zone 1).
    static LevelParamets Level(int i)
    {
        // n is the position within the zone: level 17 gives n 1.
        int n = i % 16;
        bool surv = i >= 32;
        // Level 0 becomes "level1", level 31 "level32", and 32 and 33 "surv0" and "surv1". The
        // start speed at n 15 is 1.45. Hands come at n 2, 6, 10 and 14, water at n 3, 7, 11 and
        // 15, and neither in survival.
        LevelParamets l = new LevelParamets
        {
            levelName = surv ? "surv" + (i - 32) : "level" + (i + 1),
            magic = 10f,
            itemsStartSpeed = 1f + (surv ? 0f : n * 0.03f),
            itemsSpeedChange = 0.1f,
            itemsMaxSpeed = 2f,
            itemsTimeDelay = 40f,
            itemsFrequency = 1.5f,
            withEgg = i == 0,
            withHand = !surv && n >= 2 && n % 4 == 2,
            withWater = !surv && n >= 3 && n % 4 == 3,
            taskItemCount = 20,
            handFrequencyFrom = 5f,
            handFrequencyTo = 10f,
            tipText = new TipSettings { _tipText = "" },
            tasksList = new List<TaskSettings>(),
        };
        // Only the first level has no bombs.
        l.bombFrequency = i == 0 ? 0 : 5;
        l.pillFrequency = 5;
        // Weights sum to 100: the task foods, two other good foods and three bad things.
        string[] tasks = surv ? new string[0] : Enumerable.Range(0, 1 + n % 3).Select(k => _good[(i + k * 5) % _good.Length]).ToArray();
        // Level 7 has water and two tasks, so it gets 75 s; a level without water gets 0.
        l.roundTime = l.withWater ? 45 + 15 * tasks.Length : 0;   // 60 s for one task, 15 s more for each further one
        // At most 3 tasks leave 9 other good foods, and skipping up to 5 leaves at least 4, so
        // there are always two more.
        string[] others = _good.Where(g => !tasks.Contains(g)).Skip(i % 6).Take(2).ToArray();
        // The indexes (i + 3k) mod 8 are always three different bad things: level 0 gets Battery,
        // Bolt and Keds.
        string[] bad = Enumerable.Range(0, 3).Select(k => _bad[(i + k * 3) % _bad.Length]).ToArray();
        // The three bad things take 30 and the rest is shared out evenly. Level 1 has 60 left over
        // 2 tasks and 2 others, 15 each, and 15 + 15 + 15 + 15 + 5 + 5 + 30 = 100.
        float left = 100f - l.bombFrequency - l.pillFrequency - 30f;
        foreach (string t in tasks)
        {
            Weight(l, t, left / (tasks.Length + others.Length));
            // Each task asks for 3 items at n 0 to 3, rising to 6 at n 12 to 15.
            l.tasksList.Add(new TaskSettings { _taskItemName = t, _count = 3 + n / 4 });
        }
        foreach (string o in others) Weight(l, o, left / (tasks.Length + others.Length));
        foreach (string b in bad) Weight(l, b, 10f);
        // The sum of the task counts; survival levels have no tasks and get 0.
        l.itemsToWin = l.tasksList.Sum(t => t._count);
        return l;
    }

    static void Weight(LevelParamets l, string food, float weight)
    {
        // Searches the good list before the bad one; First throws InvalidOperationException when
        // neither list holds the name.
        l.itemsGoodRandoms.Concat(l.itemsBadRandoms).First(r => r.name == food).random = weight;
    }

    // A Tip popup: shown and hidden by its clips; back closes it; t21 opens the achievements,
    // t10-t20 the shop: the updates ("atomic" t14-t17, and t19: no update bought yet) or the hats.
    static Tip TipPrefab(TipType type)
    {
        GameObject go = World.Prefab(() =>
        {
            // The root sits at z -500.
            GameObject root = Obj("tip_" + type, null, 0f, 0f, -500f);
            GameObject panel = Obj("panel", root.transform);
            Sprite("bg", panel.transform, "tips", "tip_bg");
            Label("text", panel.transform, "tip " + type);
            Tip tip = root.AddComponent<Tip>();
            Anim(root, null, Clip("tip_show"), Clip("tip_hide"));
            Set(tip, "_moveTarget", panel.transform);
            Set(tip, "_type", type);
            Set(tip, "_btnBack", Button("tipBack", panel.transform, 200f, -300f));
            if (type == TipType.t21) Set(tip, "ach", Button("tipAch", panel.transform, -200f, -300f));
            else if (type >= TipType.t10)
            {
                Set(tip, "shop", Button("tipShop", panel.transform, -200f, -300f));
                // t18 and t20 get a shop button with update false; t14 to t17 and t19 get it with
                // update true.
                Set(tip, "update", type >= TipType.t14 && type <= TipType.t17 || type == TipType.t19);
            }
            return root;
        });
        return go.GetComponent<Tip>();
    }
}
