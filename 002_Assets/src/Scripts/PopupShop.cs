/*
 * Shop popup that switches between an inventory panel, a shop panel with hat and upgrade
 * sub-panels, and an achievements list. Awake subscribes the buttons, adds the hat and upgrade
 * panels and buttons to the serialized lists, and builds one inactive row per achievement under
 * panek; Start then adds the bought hats and upgrades to the inventory. Panel changes set
 * currentPanel or currentShopPanel and then call a hide-all-then-show-current helper. Opening or
 * closing an achievement row slides the rows below it, and a static flag lets only one slide run
 * at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PopupShop : PopupCore
{
    [SerializeField]
    private SpriteButton _btnBack;

    [SerializeField]
    private SpriteButton _btnHats;

    [SerializeField]
    private SpriteButton _btnShop;

    [SerializeField]
    private SpriteButton _btnUpdates;

    [SerializeField]
    private exSpriteFont _lblMain;
    [SerializeField]
    private ScaleButton achBtn;
    [SerializeField]
    private ButtonCore achBtnBack;

    /// <summary>
    /// achList and achMenuList are parallel: index i in one matches index i in the other, which
    /// ItemGotAchivment relies on.
    /// </summary>
    List<Achivment> achList;
    List<Achievment_menu> achMenuList;
    [SerializeField]
    private GameObject achPanel;
    [SerializeField]
    private exSpriteFont achRank;
    [SerializeField]
    private GameObject achPrefab;
    [SerializeField]
    private GameObject allPanels;
    Dictionary<string, Achivment> achivDic;
    [SerializeField] private GameObject currentPanel;

    [SerializeField]
    private GameObject currentShopPanel;

    [SerializeField]
    private GameObject finish;

    [SerializeField]
    private GameObject panek;

    [SerializeField]
    private GameObject panelHats;

    [SerializeField]
    private GameObject panelInventory;

    [SerializeField]
    private GameObject panelShop;

    [SerializeField]
    private GameObject panelUpdates;

    [SerializeField]
    private exSoftClip scroll;

    [SerializeField]
    private List<SpriteButton> shopButtons;

    [SerializeField]
    private List<GameObject> shopPanels;
    [SerializeField]
    private string shopText = "МАГАЗИН";
    [SerializeField]
    private string characterText = "ПЕРСОНАЖ";
    [SerializeField]
    private string rangText = "Ранг: ";

    /// <summary>
    /// Static, so it is shared by every instance; Awake, OnEnable and the end of Move set it back
    /// to true.
    /// </summary>
    [SerializeField]
    private static bool canOpenAchieve = true;
    private void Awake()
    {
        canOpenAchieve = true;
        _btnBack.onUp += BtnBackOnUp;
        _btnHats.onUp += BtnHatsOnUp;
        _btnUpdates.onUp += BtnUpdatesOnUp;
        _btnShop.onUp += BtnShopOnUp;
        onShowing += PopupShopOnShowing;
        achBtn.onUp += AchBtnOnUp;
        achBtnBack.onUp += AchBtnBackOnUp;
        // These are appended to whatever the inspector already put in the lists, so the helpers
        // below also toggle those entries.
        shopPanels.AddRange(new GameObject[] {panelHats, panelUpdates});
        shopButtons.AddRange(new SpriteButton[] {_btnHats, _btnUpdates});
        AchievmentForm();
    }

    private void Start()
    {
        LoadItems();
    }
    
    void AchBtnBackOnUp()
    {
        Debug.Log("AchBtnBackOnUp");
        currentPanel = panelInventory;
        HideAllPanelsAndShowCurrent();
        _btnBack.gameObject.SetActiveRecursively(true);
    }

    void AchievmentForm()
    {
        Debug.Log("AchievmentForm");
        achList = new List<Achivment>();
        achMenuList = new List<Achievment_menu>();
     
        List<Achivment> list = Stats.instance.achivments;
        int i = 0;
        foreach (var achivment in list)
        {
            GameObject go = Spawner.Spawn(achPrefab,Vector3.zero, Quaternion.identity);
            Achievment_menu menuItem = go.GetComponent<Achievment_menu>();
   
            menuItem.price.text = achivment.achievmentPrice.ToString();
            menuItem.onState += GoOnState;
            Scroll._achievmentsList.Add(menuItem);
            go.transform.parent =  panek.transform;
            // Rows stack downward 100 units apart from y 136, so the third row (i = 2) sits at y
            // 136 - 200 = -64.
            Vector3 position = new Vector3(27,136,-2);
            position.y -= 100 * i;
            go.transform.localPosition = position;

            menuItem.LblAchievment = achivment.name;
            // Single-step achievements show no progress line; the others show current and needed
            // counts.
            menuItem.LblProgress = achivment.currentCountToGet == 1 ? string.Empty :  "进度 "+achivment.CurrentCounter + "/" + achivment.currentCountToGet;
            menuItem.IsGot = achivment.IsGet;
            achList.Add(achivment);
            achMenuList.Add(menuItem);
            go.gameObject.SetActiveRecursively(false);
            i++;
        }



        // Every achievement in the dictionary is subscribed so that its row is marked as got when
        // it is earned; OnDestroy removes these handlers.
        achivDic = Stats.instance.GetAchivments();
        foreach (Achivment achivment in achivDic.Values)
        {
            achivment.GotAchivment += ItemGotAchivment;
        }
        scroll.UpdateClipList();
        achPanel.SetActiveRecursively(false);
    }


    void OnDestroy()
    {
        foreach (Achivment achivment in achivDic.Values)
        {
            if (achivment!=null)
                achivment.GotAchivment -= ItemGotAchivment;
        }
    }

    void GoOnState(bool isOpen, Achievment_menu menuItem)
    {
        Debug.Log("GoOnState");
        // Clicks are ignored while a slide is running; Move sets the flag back when it finishes.
        if(!canOpenAchieve) return;
        canOpenAchieve = false;
        if (isOpen)
        {
            // Rows after the clicked one are moved under a fresh empty object so they can slide as
            // one; Unity keeps their world positions when reparenting. Opening slides them down 89
            // units and closing slides them up.
            int index = achMenuList.FindIndex(c => c == menuItem);
            GameObject group = new GameObject();
            for (int i =index+1; i < achMenuList.Count; i++)
            {
                achMenuList[i].transform.parent = group.transform;
            }
            StartCoroutine(Move(group, false,index));
        }
        else
        {
            int index = achMenuList.FindIndex(c => c == menuItem);
            GameObject group = new GameObject();
            for (int i = index+1; i < achMenuList.Count; i++)
            {
                achMenuList[i].transform.parent = group.transform;
            }
           StartCoroutine( Move(group, true,index));
        }
        

    }

    /// <summary>
    /// Animates the group's world y from 0 to +89 (up) or -89 over 0.2 s of real time, so it also
    /// runs while Time.timeScale is 0. Afterwards the rows go back under panek at their shifted
    /// positions, the scroll values move by the same amount with the opposite sign, and the
    /// temporary group is destroyed.
    /// </summary>
    IEnumerator Move(GameObject group, bool up, int index)
    {
        float from;
        float to;
        if (up)
        {
            from = 0;
            to = 89;
        }
        else
        {
            from = 0;
            to = -89;
        }
        float t = 0.0f;

        float elapsedTime = 0.0f;
        float lastTime = Time.realtimeSinceStartup;
        float duration = 0.2f;
        Vector3 pos = Vector3.zero;
        while (t <= 1.0f)
        {
            // For example, 0.1 s after the start t = 0.5, so y is halfway, at ±44.5.
            elapsedTime += Time.realtimeSinceStartup - lastTime;
            t = elapsedTime / duration;
            lastTime = Time.realtimeSinceStartup;
            pos = group.transform.position;
            pos.y =Mathf.Lerp(from, to, Mathf.Clamp01(t));
            group.transform.position = pos;
            
            yield return null;
        }
        pos = group.transform.position;
        pos.y = to;
        group.transform.position = pos;
        for (int i = index+1; i < achMenuList.Count; i++)
        {
                   achMenuList[i].transform.parent = panek.transform;

        }
        
        Scroll.to += up ? -89 : 89;
        Scroll.achDelta += up ? -89 : 89;
        Destroy(group.gameObject);
        canOpenAchieve = true;
    }

    void ItemGotAchivment(Achivment achivment)
    {
        // The row is found by the achievement's position in achList, so the achievement must be
        // one of those built in AchievmentForm.
        achMenuList[achList.IndexOf(achivment)].IsGot = true;
    }

    internal void AchBtnOnUp()
    {
        // The rank text is the prefix, then the number of rows marked as got, then a fixed total.
        achRank.text = rangText + achMenuList.Count(c => c.IsGot) +" /16";
        currentPanel = achPanel;
        HideAllPanelsAndShowCurrent();
        // The back button is hidden while achievements are shown; achBtnBack returns to the
        // inventory and shows it again.
        _btnBack.gameObject.active = false;
    }

    /// <summary>
    /// Each time the popup is enabled it resets to the inventory panel and allows achievement rows
    /// to toggle again.
    /// </summary>
    private void OnEnable()
    {
        canOpenAchieve = true;
        allPanels.gameObject.SetActive(true);
        currentPanel = panelInventory;
        HideAllPanelsAndShowCurrent();
        _btnBack.gameObject.SetActiveRecursively(true);
        Debug.Log(_btnBack.name+"  ::: " + _btnBack.gameObject.activeSelf + " : " + _btnBack.gameObject.activeInHierarchy);
    }

    private void PopupShopOnShowing(PopupCore obj)
    {
       
        currentPanel = panelInventory;
        HideAllPanelsAndShowCurrent();
        _btnBack.gameObject.SetActive(true);
        Debug.Log("PopupShopOnShowing");
    }

    /// <summary>
    /// Called from Start; hats are added first, then upgrades.
    /// </summary>
    private static void LoadItems()
    {
        Debug.Log("LoadItems");
        foreach (HatsHolder t in Stats.instance.hats)
        {
            if (t.isBought)
            {
                Inventory.instance.Add(t);
            }
        }

        foreach (UpdatesHolder t in Stats.instance.updates)
        {
            if (t.isBought)
            {
                Inventory.instance.Add(t);
            }
        }
    }

    internal void BtnUpdatesOnUp()
    {
        currentShopPanel = panelUpdates;
        HideShopPanelAndShowCurrent();
        SetSpriteTextureForShopButton(_btnUpdates);
        ItemUpdateSingle.CloseAllUpdates();
    }

    internal void BtnShopOnUp()
    {
        // Opens the shop on the hats tab: all shop sub-panels are switched off, then only the hats
        // panel is shown.
        _lblMain.text = shopText;
        _lblMain.gameObject.SetActive(true);
        currentPanel = panelShop;
        panelInventory.SetActiveRecursively(false);
        panelShop.SetActiveRecursively(true);
        SetSpriteTextureForShopButton(_btnHats);
        currentShopPanel = panelHats;
        shopPanels.ForEach(delegate(GameObject c) { c.SetActiveRecursively(false); });
        HideShopPanelAndShowCurrent();
        ItemUpdateSingle.CloseAllHats();
    }

    private void BtnHatsOnUp()
    {
        currentShopPanel = panelHats;
        HideShopPanelAndShowCurrent();
        SetSpriteTextureForShopButton(_btnHats);
        ItemUpdateSingle.CloseAllHats();
    }

    private void BtnBackOnUp()
    {
        // The inventory is saved on every back press before choosing where to go. From the shop it
        // returns to the inventory; otherwise it goes to the finish-level popup if one is
        // assigned; otherwise the popup hides.
        Stats.instance.SaveInvetnory();
        if (panelShop.active)
        {
            currentPanel = panelInventory;
            panelShop.SetActiveRecursively(false);
            panelInventory.SetActiveRecursively(true);
            _lblMain.text = characterText;
            _lblMain.gameObject.SetActive(true);
        }
        else if (finish != null)
        {
            Debug.Log("finish");
            finish.SetActiveRecursively(true);
            gameObject.SetActiveRecursively(false);
            // The finish popup's OnEnable is invoked directly here, and game time is set back to
            // normal speed afterwards.
            finish.GetComponent<PopupFinishLevel>().OnEnable();
            Time.timeScale = 1;
        }
        else
        {
            Debug.Log("hide");
            Hide();
        }
    }

    private void HideAllPanelsAndShowCurrent()
    {
        // Turning the root off recursively disables every panel; the root alone is then switched
        // back on, so only currentPanel and its children reappear.
        allPanels.SetActiveRecursively(false);
        allPanels.gameObject.SetActive(true);
        currentPanel.SetActiveRecursively(true);
    }

    private void HideShopPanelAndShowCurrent()
    {
        shopPanels.ForEach(delegate(GameObject c)
            {
                // Only currentShopPanel stays active; every other sub-panel is turned off.
                c.SetActiveRecursively(c.Equals(currentShopPanel) ? true : false);
            });
    }

    private void SetSpriteTextureForShopButton(SpriteButton current)
    {
        // Marks the chosen tab and refreshes each button's sprite from that mark. It then disables
        // the chosen button's component, leaving only the other tabs enabled.
        shopButtons.ForEach(delegate(SpriteButton c)
            {
                c.IsForPanels = c.Equals(current) ? true : false;
            });
        shopButtons.ForEach(delegate(SpriteButton c) { c.SetCurrentSprite(); });
        shopButtons.ForEach(delegate(SpriteButton c2) { c2.enabled = !c2.Equals(current); });
    }

    internal void ShowShop()
    {
        currentPanel = panelInventory;
        HideAllPanelsAndShowCurrent();
        _btnBack.gameObject.SetActiveRecursively(true);
        Debug.Log("shop is shown");
        gameObject.SetActiveRecursively(true);
    }
}
