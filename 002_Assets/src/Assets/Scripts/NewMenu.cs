using System;
using UnityEngine;

public class NewMenu : MonoBehaviour
{
    public static NewMenu instance;

    [SerializeField]
    private GameObject _panel;

    [SerializeField]
    private ButtonCore _btnPlay;

    [SerializeField]
    private ButtonCore _btnShop;

    [SerializeField]
    private PopupShop _popupShop;

    private bool _startOnLevels;

    public event Action<bool> onChooseMenu;

    private void Awake()
    {
        instance = this;
        // ZoneScroller.Start clears the flag: read it before any Start
        _startOnLevels = Stats.instance != null && Stats.instance.chooseMenuOrLevels;
        _btnPlay.onUp += BtnPlayOnUp;
        _btnShop.onUp += BtnShopOnUp;
    }

    private void Start()
    {
        if (_startOnLevels)
        {
            // ZoneScroller.Start opens the zone's levels itself
            _panel.SetActive(false);
            ZoneScroller.CanScroll = true;
        }
        else
        {
            GetMenu();
        }
    }

    private void BtnPlayOnUp()
    {
        _panel.SetActive(false);
        ZoneScroller.CanScroll = true;
        if (onChooseMenu != null)
        {
            onChooseMenu(false);
        }
    }

    private void BtnShopOnUp()
    {
        // Show slides the shop in from where PopupCore's Hide parks it (ShowShop would leave it there)
        _popupShop.Show();
    }

    public void GetMenu()
    {
        _panel.SetActive(true);
        ZoneScroller.CanScroll = false;
        if (onChooseMenu != null)
        {
            onChooseMenu(true);
        }
    }
}
