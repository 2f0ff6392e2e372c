/*
 * Item detail popup. Setting Name shows the atlas icon with that name and fills the title and text
 * from the first Stats item with that name, left blank when none matches. IsHat chooses whether
 * the level label or the count label is visible, both when it is set and on Show. Level and Count
 * only write their labels.
 */
using UnityEngine;

public class PopupItem : PopupCore
{
    [SerializeField]
    private ButtonCore _btnClose;

    [SerializeField]
    private exAtlas _atlas;

    [SerializeField]
    private exSprite _icon;

    [SerializeField]
    private exSpriteFont _lblTitle;

    [SerializeField]
    private exSpriteFont _lblText;

    [SerializeField]
    private exSpriteFont _lblLevel;

    [SerializeField]
    private exSpriteFont _lblCount;

    [SerializeField]
    private string _levelText = "级别: ";

    [SerializeField]
    private string _countText = "数量: ";

    private string _name = string.Empty;
    private bool _isHat;

    public string Name
    {
        get { return _name; }
        set
        {
            _name = value;

            // An unknown icon name leaves the previous icon in place.
            int index = _atlas.GetIndexByName(value);
            if (index != -1)
            {
                _icon.SetSprite(_atlas, index);
            }

            Item item = Stats.instance.itemsList.Find(c => c.name == value);
            _lblTitle.text = item != null ? item.title : string.Empty;
            _lblText.text = item != null ? item.text : string.Empty;
        }
    }

    public bool IsHat
    {
        get { return _isHat; }
        set
        {
            _isHat = value;
            ShowCountOrLevel();
        }
    }

    // ItemInventory passes the hat's level less one (4 for the krug, sold out at its first buy):
    // shown as the shop's indicator counts it, 1 to 4.
    public int Level
    {
        // A value of 2 shows "级别: 3", and 5 is capped to show 4.
        set { _lblLevel.text = _levelText + Mathf.Min(value + 1, 4); }
    }

    public int Count
    {
        set { _lblCount.text = _countText + value; }
    }

    private void Awake()
    {
        _btnClose.onUp += BtnCloseOnUp;
    }

    public override void Show()
    {
        base.Show();
        // Reapplies the level-or-count choice once the popup has been shown.
        ShowCountOrLevel();
    }

    private void BtnCloseOnUp()
    {
        Hide();
    }

    private void ShowCountOrLevel()
    {
        _lblLevel.gameObject.SetActive(_isHat);
        _lblCount.gameObject.SetActive(!_isHat);
    }
}
