/*
 * One inventory card for an upgrade or a hat, keeping its button, check mark and icon in step with
 * the equipped flags in Stats. Pressing the button toggles the equipped state. For a hat this also
 * spawns the hat prefab from Resources onto the body transform of Cheburek2.Instance, and other
 * hat cards lose their worn instances. Pressing the background opens a shared popup with the
 * item's level or count. Inventory calls SetIcon, UpdateView and EquipHat while building cards.
 */
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class ItemInventory : MonoBehaviour
{
    [SerializeField]
    private exSprite bg;
    [SerializeField]
    private SpriteButton button;
    [SerializeField]
    private exSprite check;
    [SerializeField]
    private exSpriteFont font;
    [SerializeField]
    private Hat hat;
    [SerializeField]
    private bool isEquipped;
    [SerializeField]
    public bool isHat;
    /// <summary>
    /// Button label shown while the item is not equipped.
    /// </summary>
    [SerializeField]
    private string apply = "袩褉懈屑械薪懈褌褜";
    [SerializeField]
    private exAtlas itemAtlas;
    [SerializeField]
    public string itemName = string.Empty;
    /// <summary>
    /// One popup shared by every card, created on the first background press.
    /// </summary>
    public static PopupItem itemTip = null;
    /// <summary>
    /// Button label shown while the item is equipped.
    /// </summary>
    [SerializeField]
    private string revert = "袨褌屑械薪懈褌褜";
    [SerializeField]
    public exSpriteFont upgradeCount;

    public bool IsHat
    {
        get
        {
            return isHat;
        }
        set
        {
            isHat = value;
            // Upgrade icons are drawn at 90% of the hat icon size.
            if (!isHat)
            {
                bg.gameObject.transform.localScale = Vector3.one * 0.9f;
            }
        }
    }

    public bool IsEquipped
    {
        get
        {
            return isEquipped;
        }
        set
        {
            isEquipped = value;
            // Only the card's look changes here; Stats and worn hat objects are updated by the
            // callers.
            check.gameObject.active = value;
            if (value)
            {
                font.text = revert;
                button._normalFrame = button._pressedFrame = "GREEN-BTN";
            }
            else
            {
                font.text = apply;
                button._normalFrame = button._pressedFrame = "BLUE-BTN";
            }
            button.SetCurrentSprite();
        }
    }

    private void Awake()
    {
        this.button.onUp += this.ButtonOnUp;
        this.bg.GetComponent<ScaleButton>().onUp += this.ItemInventoryOnUp;
    }

    private void ItemInventoryOnUp()
    {
        if (itemTip == null)
        {
            GameObject popupObject = UnityEngine.Object.Instantiate(Resources.Load("popupItem")) as GameObject;
            itemTip = popupObject.GetComponent<PopupItem>();
        }
        this.ConfigTip();
        itemTip.Show();
    }

    private void ConfigTip()
    {
        itemTip.Name = itemName;
        itemTip.IsHat = this.isHat;
        if (this.isHat)
        {
            // Hat levels are shown one lower than stored, so a stored 3 shows 2; the krug hat
            // always shows 4.
            itemTip.Level = (Stats.instance.hats.Find(c => c.name == itemName).Level - 1);
            if (itemName == "krug")
            {
                itemTip.Level = 4;
            }
        }
        else
        {
            itemTip.Count = (Stats.instance.updates.Find(c => c.name == itemName)).Count;
        }
    }

    private void ButtonOnUp()
    {
        // Presses on a card whose button renderer is hidden are ignored.
        if (!button.GetComponent<Renderer>().enabled)
            return;

        IsEquipped = !isEquipped;

        if (isEquipped)
        {
            if (isHat)
            {
                if (hat != null)
                {
                    Destroy(hat.gameObject);
                }
                // The check counts any other card, but only hat cards are unequipped and lose
                // their worn hat, while upgrades are untouched.
                if (Inventory.instance.inventory.FindAll(c => c.itemName != this.itemName).Count() != 0)
                {
                    Inventory.instance.inventory.FindAll(c2 => (c2.itemName != this.itemName) && c2.isHat).ForEach(c2 => c2.IsEquipped = false);
                    Inventory.instance.inventory.FindAll(c2 => (c2.itemName != this.itemName) && c2.isHat).ForEach(c2 => c2.DestroyHat());
                }
                // The prefab is loaded by item name, so each hat name must match a resource path.
                GameObject hatObject = Object.Instantiate(Resources.Load(itemName)) as GameObject;
                this.hat = hatObject.GetComponent<Hat>();
                // In the test scene the hat is also moved to the GUI layer.
                if (Application.loadedLevelName == "test")
                {
                    hat.gameObject.layer = LayerMask.NameToLayer("GUI");
                    hat.transform.parent = Cheburek2.Instance.GetBodyTransform();
                }
                else
                {
                    hat.transform.parent = Cheburek2.Instance.GetBodyTransform();
                }
                // Marks only this hat as equipped in Stats and clears all others.
                Stats.instance.hats.ForEach(c => c.Equipped = c.name == itemName ? true : false);
                // The hat sits at its inventory offset with z forced to -1 and is sized to
                // inventoryMax.
                Vector3 posInventory = hat.posInventory;
                posInventory.z = -1f;
                hat.transform.localPosition = posInventory;
                hat.transform.localScale = hat.inventoryMax;
            }
            else
            {
                Stats.instance.updates.Find(c => c.name == itemName).Equipped = true;
            }
        }
        else
        {
            // Unequipping a hat clears Equipped on every hat record, not just this one.
            if (isHat && (this.hat != null))
            {
                Destroy(this.hat.gameObject);
                Stats.instance.hats.ForEach(c => c.Equipped = false);
            }
            if (!isHat)
            {
                Stats.instance.updates.Find(c => c.name == itemName).Equipped = false;
            }
        }
    }

    /// <summary>
    /// Uses the same wearing steps as a button press, but without toggling IsEquipped or setting
    /// the GUI layer. The hat starts hidden while the inventory object is inactive.
    /// </summary>
    public void EquipHat()
    {
        if (hat != null)
        {
            Destroy(hat.gameObject);
        }
        if (Inventory.instance.inventory.FindAll(c => c.itemName != this.itemName).Count != 0)
        {
            Inventory.instance.inventory.FindAll(c2 => (c2.itemName != this.itemName) && c2.isHat).ForEach(c2 => c2.IsEquipped = false);
            Inventory.instance.inventory.FindAll(c2 => (c2.itemName != this.itemName) && c2.isHat).ForEach(c2 => c2.DestroyHat());
        }
        GameObject hatObject = Object.Instantiate(Resources.Load(itemName)) as GameObject;
        this.hat = hatObject.GetComponent<Hat>();
        if (Application.loadedLevelName == "test")
        {
            hat.transform.parent = Cheburek2.Instance.GetBodyTransform();
        }
        else
        {
            hat.transform.parent = Cheburek2.Instance.GetBodyTransform();
        }
        Stats.instance.hats.ForEach(c => c.Equipped = (c.name == itemName) ? true : false);
        Vector3 posInventory = hat.posInventory;
        posInventory.z = -1f;
        hat.transform.localPosition = posInventory;
        hat.transform.localScale = hat.inventoryMax;

        if (!Inventory.instance.gameObject.active)
        {
            hat.gameObject.SetActive(false);
        }
    }

    public void DestroyHat()
    {
        if (this.isHat && (this.hat != null))
        {
            Destroy(this.hat.gameObject);
        }
    }

    public void SetIcon()
    {
        SetTexture(itemName);
    }

    private void OnEnable()
    {
        if (!isEquipped)
        {
            check.gameObject.SetActive(false);
        }

        SetTexture(itemName);
    }

    private void SetTexture(string texture)
    {
        int index = itemAtlas.GetIndexByName(texture);
        // A name missing from the atlas leaves the current sprite as it is.
        if (index != -1)
        {
            if (bg != null)
            {
                bg.SetSprite(itemAtlas, index);
            }
            return;
        }
    }

    internal void UpdateView()
    {
        if (this.isHat)
        {
            // Hat cards take their equipped state from Stats and drop the count label.
            this.IsEquipped = Stats.instance.hats.Find(c => c.name == itemName).Equipped;
            if (upgradeCount != null)
            {
                UnityEngine.Object.Destroy(this.upgradeCount.gameObject);
            }
        }
        else
        {
            this.upgradeCount.gameObject.GetComponent<Renderer>().enabled = true;
            // Upgrade cards show the owned count and rebuild the text mesh at once; an upgrade
            // missing from Stats keeps the old text.
            if (Stats.instance.updates.Find(c => c.name == itemName) != null)
            {
                this.upgradeCount.text = (Stats.instance.updates.Find(c => c.name == itemName)).Count.ToString();
                this.upgradeCount.ForceUpdateMesh(this.upgradeCount.meshFilter.mesh);
            }
        }
        // The check mark is only hidden here; the IsEquipped setter is what shows it.
        if (!this.isEquipped)
        {
            check.gameObject.SetActive(false);
        }
        SetTexture(itemName);
    }

    private void OnBecameVisible()
    {
        MonoBehaviour.print("yes");
        // Child colliders are on only while this object's renderer is seen by a camera, so cards
        // out of view take no taps.
        Collider[] colliders = base.GetComponentsInChildren<Collider>();

        foreach (Collider c in colliders)
        {
            c.enabled = true;
        }
    }

    private void OnBecameInvisible()
    {
        MonoBehaviour.print("no");
        Collider[] colliders = base.GetComponentsInChildren<Collider>();

        foreach (Collider c in colliders)
        {
            c.enabled = false;
        }
    }
}
