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
        if (instance == null)
        {
            Object.DontDestroyOnLoad(base.gameObject);
            instance = this;
        }
    }

    internal void Add(UpdatesHolder itemUp)
    {
        if ((inventory.Find(c => c.itemName == itemUp.name) != null) || (itemUp == null) || (itemUp.Count <= 0))
        {
            return;
        }
        GameObject gameObject = Object.Instantiate(prefab) as GameObject;
        ItemInventory component = gameObject.GetComponent<ItemInventory>();
        component.itemName = itemUp.name;
        component.SetIcon();
        component.IsEquipped = itemUp.Equipped;
        component.IsHat = false;
        component.transform.parent = panel.transform;
        component.transform.localPosition = new Vector3(this.localPos.x + (this.delta * this.inventory.Count), this.localPos.y, this.localPos.z);
        component.UpdateView();
        this.softClip.UpdateClipList();
        this.inventory.Add(component);
    }

    internal void Add(HatsHolder itemUp)
    {
        if (inventory.Find(c => c.itemName == itemUp.name || c.itemName == itemUp.name) || (itemUp == null))
        {
            return;
        }
        GameObject gameObject = Object.Instantiate(prefab) as GameObject;
        ItemInventory component = gameObject.GetComponent<ItemInventory>();
        component.itemName = itemUp.name;
        component.SetIcon();
        component.IsEquipped = itemUp.Equipped;
        component.IsHat = true;
        component.transform.parent = panel.transform;
        component.transform.localPosition = new Vector3(localPos.x + (delta * inventory.Count), localPos.y, localPos.z);
        component.UpdateView();
        softClip.UpdateClipList();
        inventory.Add(component);

        if (component.IsEquipped)
        {
            component.EquipHat();
        }

        Destroy(component.upgradeCount.gameObject);
    }

    private void OnEnable()
    {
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
        Touch touch;
        Vector3 vector2;
    }

    private Vector2 GetInputPos()
    {
        if ((Application.platform == RuntimePlatform.Android) || (Application.platform == RuntimePlatform.IPhonePlayer))
        {
            return Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
        }
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    public bool CanScroll()
    {
        if ((inventory.Count > 3) && base.gameObject.active)
        {
            return false;
        }
        return true;
    }
}
