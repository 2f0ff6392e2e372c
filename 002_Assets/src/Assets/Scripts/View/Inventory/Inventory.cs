/*
 * Holds the player's owned items as a row of ItemInventory cards instantiated under a panel. It
 * keeps one instance reachable through the static instance property across scene loads. The Add
 * overloads turn upgrade or hat records into cards, set their equipped state and place each card
 * delta units right of the previous one. Scrolling permission is recomputed on enable and reset on
 * disable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public partial class Inventory : MonoBehaviour
{
    public List<ItemInventory> inventory = new List<ItemInventory>();
    [SerializeField]
    private float delta;
    [SerializeField]
    private GameObject empty;
    [SerializeField]
    public float from;
    private Vector2 lastPos = Vector2.one;
    [SerializeField]
    private Vector3 localPos;
    [SerializeField]
    private GameObject panel;
    [SerializeField]
    private GameObject prefab;
    [SerializeField]
    private exSoftClip softClip;
    [SerializeField]
    public float to;

    private void Awake()
    {
        // Only the first Inventory becomes the instance and survives scene loads; a later one
        // stays in its own scene and is never registered.
        if (instance == null)
        {
            Object.DontDestroyOnLoad(base.gameObject);
            instance = this;
        }
    }

    internal void Add(UpdatesHolder itemUp)
    {
        // Skips names already shown as cards and upgrades with no count left.
        if ((inventory.Find(c => c.itemName == itemUp.name) != null) || (itemUp == null) || (itemUp.Count <= 0))
        {
            return;
        }
        GameObject itemObject = Object.Instantiate(prefab);
        ItemInventory item = itemObject.GetComponent<ItemInventory>();
        item.itemName = itemUp.name;
        item.SetIcon();
        item.IsEquipped = itemUp.Equipped;
        item.IsHat = false;
        item.transform.parent = panel.transform;
        // Cards sit in one row: with localPos.x 0, delta 200 and two cards already held, the new
        // card goes at x 400.
        item.transform.localPosition = new Vector3(this.localPos.x + (this.delta * this.inventory.Count), this.localPos.y, this.localPos.z);
        item.UpdateView();
        // Refreshes the clip list so the new card is clipped by the scroll window.
        this.softClip.UpdateClipList();
        this.inventory.Add(item);
    }

    internal void Add(HatsHolder itemUp)
    {
        if (inventory.Find(c => c.itemName == itemUp.name || c.itemName == itemUp.name) || (itemUp == null))
        {
            return;
        }
        GameObject itemObject = Object.Instantiate(prefab);
        ItemInventory item = itemObject.GetComponent<ItemInventory>();
        item.itemName = itemUp.name;
        item.SetIcon();
        item.IsEquipped = itemUp.Equipped;
        item.IsHat = true;
        item.transform.parent = panel.transform;
        item.transform.localPosition = new Vector3(localPos.x + (delta * inventory.Count), localPos.y, localPos.z);
        item.UpdateView();
        softClip.UpdateClipList();
        inventory.Add(item);

        if (item.IsEquipped)
        {
            item.EquipHat();
        }

        // Hat cards show no upgrade count, so the count label is removed.
        Destroy(item.upgradeCount.gameObject);
    }

    private void OnEnable()
    {
        // Scrolling is allowed only when there are more than three cards.
        Inventory.canScroll = inventory.Count > 3;
        foreach (ItemInventory ii in inventory)
        {
            ii.UpdateView();
        }
    }

    private void OnDisable()
    {
        Inventory.canScroll = true;
    }

    [Obsolete]
    private void Update2()
    {
    }

    private Vector2 GetInputPos()
    {
        // On Android and iOS the first touch is read, which needs a touch in progress; on other
        // platforms the mouse position is used.
        if ((Application.platform == RuntimePlatform.Android) || (Application.platform == RuntimePlatform.IPhonePlayer))
        {
            return Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
        }
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    public bool CanScroll()
    {
        // Returns false only when more than three cards exist and the object is active; otherwise
        // true.
        if ((inventory.Count > 3) && base.gameObject.active)
        {
            return false;
        }
        return true;
    }
}
