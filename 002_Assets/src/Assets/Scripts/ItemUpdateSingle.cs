/*
 * Drives one shop row that sells either a consumable update, counted in Stats.instance.updates, or
 * a levelled hat in Stats.instance.hats, chosen by withLevelsUpdate. Awake puts each instance in
 * one of two static list pairs. CorrectHeight sorts those rows top to bottom and shifts the rows
 * below an expanded row by 93 units, so one row per list is open at a time. Start loads prices
 * from Stats, wires the buy and expand buttons, then runs OnEnable to refresh labels and level
 * state. A purchase goes through the shared Confirm popup, then Buy charges money, advances state
 * through the IsBought setter and saves the inventory.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;

public class ItemUpdateSingle : MonoBehaviour
{
    [SerializeField]
    string youhave = "У вас: ";
    [SerializeField]
    string sold = "Продано";

    /// <summary>
    /// Static, so every row shares one popup; ButtonOnUp creates it from Resources the first time
    /// any row's buy button is released.
    /// </summary>
    [SerializeField]
    static Confirm popupConfirm;
    [SerializeField]
    exAtlas atlas;
    [SerializeField]
    exSprite bg_big;

    [SerializeField]
    GameObject bg_big_panel;

    [SerializeField]
    SpriteButton button;
    [SerializeField]
    ScaleButton buttonOpen;
    [SerializeField]
    exSprite candy;
    [SerializeField]
    exSpriteFont font;
    [SerializeField]
    exSpriteFont fontBtn;
    [SerializeField]
    public HatsHolder hh;
    [SerializeField]
    GameObject indicatorPanel;
    /// <summary>
    /// Rows with withLevelsUpdate false, with their GameObjects kept alongside; CorrectHeight
    /// re-sorts objectsList by height but never updatesList, so equal indexes in the two lists need
    /// not be the same row.
    /// </summary>
    public static List<ItemUpdateSingle> updatesList = new List<ItemUpdateSingle>();
    public static List<GameObject> objectsList = new List<GameObject>();

    /// <summary>
    /// Same pair of lists for hat rows (withLevelsUpdate true).
    /// </summary>
    public static List<ItemUpdateSingle> updates2List = new List<ItemUpdateSingle>();
    public static List<GameObject> objects2List = new List<GameObject>();

    [SerializeField]
    bool[] isBought;

    bool isOpen;

    [SerializeField]
    List<exSprite> levelIndicator;

    [SerializeField]
    int[] price;

    /// <summary>
    /// Starts at -1, so the first true write to IsBought moves it to 0; hat rows overwrite it in
    /// OnEnable with the level stored in Stats.
    /// </summary>
    [SerializeField]
    int updateLevel = -1;
    [SerializeField]
    exSpriteFont text;
    [SerializeField]
    public UpdatesHolder uh;
    [SerializeField]
    public bool withLevelsUpdate;

    bool isSold;

    GameObject popup;

    /// <summary>
    /// Raised only by the IsOpen setter and only when the value changes; Open and Close write
    /// isOpen directly and do not raise it.
    /// </summary>
    public event Action<bool, ItemUpdateSingle> OnOpen;

    bool IsOpen
    {
        get
        {
            return isOpen;
        }
        set
        {
            if (isOpen != value)
            {
                if (OnOpen != null)
                    OnOpen(value, this);
            }
            isOpen = value;
            if (value)
            {
                Color c = bg_big.color;
                c.a = 1;
                bg_big.color = c;
            }
            else
            {
                Color c = bg_big.color;
                c.a = 0;
                bg_big.color = c;
            }
        }
    }

    /// <summary>
    /// Shared by all rows: cleared while any Open coroutine runs, set again when that coroutine
    /// finishes or Close runs.
    /// </summary>
    public static bool canOpen = true;

    /// <summary>
    /// Writing true advances updateLevel, clamped to the last isBought index, and then redraws the
    /// row as sold or as the next upgrade; e.g. with four prices, a buy that takes updateLevel from
    /// 3 to 4 lands in the sold branch.
    /// </summary>
    bool IsBought
    {
        get
        {
            return isBought[updateLevel];
        }
        set
        {
            if (value)
                updateLevel++;
            if (updateLevel >= isBought.Length)
                updateLevel = isBought.Length - 1;
            isBought[updateLevel] = value;



            // The sold branch also covers any true write for the hat named "krug", whatever its
            // level.
            if ((value && updateLevel >= price.Length) || (hh.name == "krug" && value))
            {
                SetLevelIndicator();
                isSold = true;
                candy.gameObject.SetActive(false);

                fontBtn.anchor = exPlane.Anchor.MidCenter;

                font.anchor = exPlane.Anchor.MidRight;

                font.text = sold + "   ";

                fontBtn.text = string.Empty;
                button._normalFrame = button._pressedFrame = "Yellow-BTN";
                if (button.enabled)
                    button.enabled = false;

                button.transform.position = new Vector3(234523230, 124124130, -1405);

                // For "krug" all four indicators are filled, not just as many as updateLevel.
                if (hh.name == "krug")
                {
                    SetLevelIndicatorMax();
                }

            }
            else if(withLevelsUpdate)
            {
                candy.gameObject.SetActive(true);
                SetLevelIndicator();
                font.anchor = exPlane.Anchor.MidRight;

                fontBtn.anchor = exPlane.Anchor.MidCenter;

                // Start fills every price entry with the same Stats value, so each level shows the
                // same number here.
                font.text = price[updateLevel].ToString();
                fontBtn.text = "UPDATE";
                button._normalFrame = button._pressedFrame = "BLUE-BTN";
                if (!button.enabled)
                    button.enabled = true;
            }
            // Needed so the button picks up the frame names just changed above.
            button.SetCurrentSprite();
        }
    }

    /// <summary>
    /// These lists are static, so destroying any one row empties the registries for every row.
    /// </summary>
    void OnDestroy()
    {
        updatesList.Clear();
        objectsList.Clear();
        updates2List.Clear();
        objects2List.Clear();
    }

    /// <summary>
    /// Fills indicators 0 to updateLevel-1; e.g. level 2 fills indexes 0 and 1, and level 0 or
    /// below fills none.
    /// </summary>
    void SetLevelIndicator()
    {
        if (withLevelsUpdate)
        {
            for (int i = 0; i < updateLevel; i++)
            {
                SetSpriteTexture(levelIndicator[i], "progress1");
            }
        }
    }

    /// <summary>
    /// Always fills four entries, so levelIndicator needs at least four items.
    /// </summary>
    void SetLevelIndicatorMax()
    {
        if (withLevelsUpdate)
        {
            for (int i = 0; i < 4; i++)
            {
                SetSpriteTexture(levelIndicator[i], "progress1");
            }
        }
    }

    /// <summary>
    /// The Contains check keeps a row from being registered twice.
    /// </summary>
    void Awake()
    {
        if (!withLevelsUpdate)
        {
            if (updatesList.Contains(this))
                return;
            updatesList.Add(this);
            objectsList.Add(gameObject);
        }
        else
        {
            if (updates2List.Contains(this))
                return;
            updates2List.Add(this);
            objects2List.Add(gameObject);
        }

    }

    void Start()
    {
        // List.Find returns null when no Stats entry has the row's name, so a missing entry throws
        // here.
        for (int i = 0; i < price.Length; i++)
        {
            if (!withLevelsUpdate)
                price[i] = Stats.instance.updates.Find(c => c.name == uh.name).price;
            else
            {
                price[i] = Stats.instance.hats.Find(c => c.name == hh.name).price;
            }
        }


        button.onUp += ButtonOnUp;

        font.text = price[0].ToString();

        // Unity calls OnEnable before Start on the first enable, so the afterStart guard skips
        // that call; it is set here so the explicit OnEnable below runs after prices and buttons
        // are ready.
        afterStart = true;

        OnEnable();

        buttonOpen.onDown += ButtonOpenOnDown;
    }

    void OnEnable()
    {
        if (!afterStart)
            return;

        if (!withLevelsUpdate)
        {
            text.text = youhave + Stats.instance.updates.Find(c => c.name == uh.name).Count;
            indicatorPanel.gameObject.SetActiveRecursively(false);
        }
        else
        {
            text.gameObject.SetActiveRecursively(false);

            // The stored level is copied to both the hat holder and this row before any IsBought
            // write advances it.
            int lvl = Stats.instance.hats.Find(c => c.name == hh.name).Level;
            hh.Level = lvl;
            updateLevel = lvl;

            bool hatBought = Stats.instance.hats.Find(c => c.name == hh.name).isBought;

            if (hatBought)
            {
                SetLevelIndicator();
                if (hh.name == "krug")
                {
                    IsBought = true;
                }
            }

            // Level 4 is treated as fully upgraded: the IsBought write advances and clamps
            // updateLevel and normally lands in the sold branch.
            if (lvl == 4)
            {
                IsBought = true;
                candy.gameObject.SetActive(false);
            }

        }

        if (isSold)
        {
            candy.gameObject.SetActive(false);
        }


        // Each enable starts with the details panel collapsed.
        bg_big_panel.SetActiveRecursively(false);
    }

    void ButtonOpenOnDown()
    {
        // Layout is shifted before this row's own open or close fade starts.
        CorrectHeight();
        StartCoroutine("Open", !isOpen);
    }

    /// <summary>
    /// Sorts rows by descending y so list order is top to bottom. If another row is open, it starts
    /// that row's close and moves the rows below it up 93. Then it moves the rows below this row
    /// down 93; e.g. rows at y 0, -93 and -186 with the top one opening end at 0, -186 and -279.
    /// </summary>
    void CorrectHeight()
    {
        CompareHeight comparer = new CompareHeight();
        if (!withLevelsUpdate)
        {
            objectsList.Sort(comparer);
            if (updatesList.Any(c => c.isOpen))
            {
                // Open only sets isOpen when its fade ends, so the row just told to close is still
                // found by c.isOpen in the next loop.
                updatesList.Find(c => c.isOpen).StartCoroutine("Open", false);

                for (int i = objectsList.FindIndex(c => Equals(c, updatesList.Find(c2 => c2.isOpen).gameObject)) + 1; i < objectsList.Count; i++)
                {
                    objectsList[i].transform.Translate(0, 93, 0);
                }

                for (int i = objectsList.FindIndex(c => Equals(c, gameObject)) + 1; i < objectsList.Count; i++)
                {
                    objectsList[i].transform.Translate(0, -93, 0);
                }
            }
            else
            {
                for (int i = objectsList.FindIndex(c => Equals(c, gameObject)) + 1; i < objectsList.Count; i++)
                {
                    objectsList[i].transform.Translate(0, -93, 0);
                }
            }
        }
        else
        {
            objects2List.Sort(comparer);
            if (updates2List.Any(c => c.isOpen))
            {
                updates2List.Find(c => c.isOpen).StartCoroutine("Open", false);

                for (int i = objects2List.FindIndex(c => Equals(c, updates2List.Find(c2 => c2.isOpen).gameObject)) + 1; i < objects2List.Count; i++)
                {
                    objects2List[i].transform.Translate(0, 93, 0);
                }

                for (int i = objects2List.FindIndex(c => Equals(c, gameObject)) + 1; i < objects2List.Count; i++)
                {
                    objects2List[i].transform.Translate(0, -93, 0);
                }
            }
            else
            {
                for (int i = objects2List.FindIndex(c => Equals(c, gameObject)) + 1; i < objects2List.Count; i++)
                {
                    objects2List[i].transform.Translate(0, -93, 0);
                }
            }
        }
    }

    void ButtonOnUp()
    {
        // Instantiate and Resources.Load run only for the first purchase in any row; later rows
        // reuse the static popup.
        if (popupConfirm == null)
        {
            GameObject popup = (GameObject)Instantiate(Resources.Load("popupConfirm"));
            popupConfirm = popup.GetComponent<Confirm>();
        }
        popupConfirm.Sprite = withLevelsUpdate ? hh.name : uh.name;
        popupConfirm.LblPrice = price[0].ToString();
        popupConfirm.Show();
        // The handler is added on every press and removed inside PopupConfirmBought on each path,
        // so one confirmation reaches one row.
        popupConfirm.Bought += PopupConfirmBought;
    }

    void PopupConfirmBought(bool confirmed)
    {
        if (confirmed)
        {
            // Money is checked against price[updateLevel] before anything changes; if it is short,
            // the _popupPrefab notice is spawned at z -600 and nothing is charged.
            if (Stats.instance.GetMoney() - price[updateLevel] < 0)
            {
                popup = (GameObject)Instantiate(_popupPrefab, new Vector3(0, 0, -600), Quaternion.identity);
                popupConfirm.Bought -= PopupConfirmBought;
                return;
            }
            else
            {
                Buy();
            }
        }
        popupConfirm.Bought -= PopupConfirmBought;
    }

    /// <summary>
    /// Charges the price, then advances the row through IsBought. Hats are marked bought and
    /// levelled up in Stats; updates gain 2 for "life" and 10 for any other name. It finishes by
    /// adding the row to Inventory and saving.
    /// </summary>
    void Buy()
    {

        Stats.instance.SetMoney(-price[updateLevel]);
        IsBought = true;
        if (withLevelsUpdate)
        {
            Stats.instance.hats.Find(c => c.name == hh.name).isBought = true;
            Stats.instance.hats.Find(c => c.name == hh.name).Level++;
            Debug.Log("@!@!@  "+hh.name);
        }
        else
        {
            if (uh.name == "life")
                Stats.instance.updates.Find(c => c.name == uh.name).Count += 2;
            else
                Stats.instance.updates.Find(c => c.name == uh.name).Count += 10;
            Stats.instance.updates.Find(c => c.name == uh.name).isBought = true;
            text.text = youhave + Stats.instance.updates.Find(c => c.name == uh.name).Count.ToString();
        }

        Inventory.instance.Add(this);
        Stats.instance.SaveInvetnory();
    }

    /// <summary>
    /// Acts only when the open hat row is itself active: rows below it move back up 93, then it
    /// closes at once without a fade.
    /// </summary>
    static public void CloseAllHats()
    {
        if (updates2List.Any(c => c.IsOpen))
        {
            if (updates2List.Find(c => c.isOpen).gameObject.activeSelf)
            {
                for (int i = objects2List.FindIndex(c => Equals(c, updates2List.Find(c2 => c2.isOpen).gameObject)) + 1; i < updates2List.Count; i++)
                {
                    objects2List[i].transform.Translate(0, 93, 0);
                }
                updates2List.Find(c => c.isOpen).Close();
            }
        }
    }

    /// <summary>
    /// Same as CloseAllHats for the update rows.
    /// </summary>
    static public void CloseAllUpdates()
    {
        if (updatesList.Any(c => c.IsOpen))
        {
            if (updatesList.Find(c => c.isOpen).gameObject.active)
            {
                for (int i = objectsList.FindIndex(c => Equals(c, updatesList.Find(c2 => c2.isOpen).gameObject)) + 1; i < updatesList.Count; i++)
                {
                    objectsList[i].transform.Translate(0, 93, 0);
                }
                updatesList.Find(c => c.isOpen).Close();
            }
        }
    }

    /// <summary>
    /// Fades bg_big alpha between 0 and 1 over 0.2 s of real time, so it also runs with timeScale
    /// at 0; e.g. 0.1 s into an open, alpha is 0.5. The panel hides before a fade-out and shows
    /// only after a fade-in, and the expand button is disabled while the row is open.
    /// </summary>
    IEnumerator Open(bool open)
    {
        canOpen = false;
        buttonOpen.enabled = !open;
        float duration = 0.2f;
        float t = 0f;
        float elapsedTime = 0.0f;
        float lastTime = Time.realtimeSinceStartup;
        float from;
        float to;

        if (open)
        {
            from = 0;
            to = 1;
        }
        else
        {
            from = 1;
            to = 0;
        }

        if (!open)
        {
            bg_big_panel.gameObject.SetActiveRecursively(open);
        }

        while (t <= 1.0f)
        {
            Color c = bg_big.color;
            c.a = Mathf.Lerp(from, to, t);
            bg_big.color = c;
            elapsedTime += Time.realtimeSinceStartup - lastTime;
            t = elapsedTime / duration;
            lastTime = Time.realtimeSinceStartup;
            yield return null;
        }

        // The loop exits once t passes 1, so alpha is snapped to its end value.
        Color c2 = bg_big.color;
        c2.a = to;
        bg_big.color = c2;

        if (open)
        {
            bg_big_panel.gameObject.SetActiveRecursively(open);
        }
        canOpen = true;
        isOpen = open;

    }

    /// <summary>
    /// Instant counterpart of Open(false), and it also restores canOpen and the expand button.
    /// </summary>
    void Close()
    {
        isOpen = false;
        canOpen = true;
        Color c2 = bg_big.color;
        c2.a = 0;
        bg_big.color = c2;
        bg_big_panel.gameObject.SetActiveRecursively(false);
        buttonOpen.enabled = true;
    }

    /// <summary>
    /// Orders higher local y first, so sorted lists run from top to bottom.
    /// </summary>
    class CompareHeight : IComparer<GameObject>
    {
        public int Compare(GameObject x, GameObject y)
        {
            if (x.transform.localPosition.y < y.transform.localPosition.y)
                return 1;
            if (x.transform.localPosition.y > y.transform.localPosition.y)
                return -1;
            return 0;
        }
    }

    /// <summary>
    /// Does nothing when the atlas has no sprite with that name or the sprite is null.
    /// </summary>
    void SetSpriteTexture(exSprite sprite, string texture)
    {
        int textureIndex = atlas.GetIndexByName(texture);

        if (textureIndex != -1)
        {
            if (sprite != null)
            {
                sprite.SetSprite(atlas, textureIndex);
            }
            return;
        }
    }

    /// <summary>
    /// Same top-first ordering as CompareHeight, comparing this row with another GameObject.
    /// </summary>
    public int CompareTo(GameObject y)
    {
        if (this.transform.localPosition.y < y.transform.localPosition.y)
            return 1;
        if (this.transform.localPosition.y > y.transform.localPosition.y)
            return -1;
        return 0;
    }

    /// <summary>
    /// Shown when a confirmed purchase costs more than the current money.
    /// </summary>
    [SerializeField]
    GameObject _popupPrefab;

    bool afterStart;
}
