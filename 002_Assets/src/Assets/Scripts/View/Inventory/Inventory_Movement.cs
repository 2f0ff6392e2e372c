/*
 * Adds drag scrolling and an empty placeholder to Inventory, along with an Add overload for
 * single-item updates. Each frame Update first keeps the placeholder in step with the card count.
 * Then, while canScroll is true and the left button is held, it moves the panel horizontally by
 * the mouse movement since the previous frame. The static canScroll flag is shared with the other
 * part of the class, which writes it on enable and disable.
 */
using System.Linq;
using UnityEngine;

public partial class Inventory
{
    public static bool canScroll = true;

    private Vector3 lastMousePos;

    private bool isScrolling;
    private Vector3 touchDelta;

    private Vector3 pressPos;
    private bool isBlocking = false;

    public static Inventory instance { get; private set; }

    /// <summary>
    /// Runs after the first OnEnable, so on first activation it overrides the canScroll value
    /// OnEnable computed.
    /// </summary>
    private void Start()
    {
        from = 0;
        to = -1200f;
        canScroll = true;
    }
    public void Add(ItemUpdateSingle itemUP)
    {
        // Rejects the update when a card already carries either its upgrade name or its hat name.
        if ((inventory.Find(c => c.itemName == itemUP.uh.name || c.itemName == itemUP.hh.name)) || (itemUP == null))
        {
            return;
        }
        GameObject itemObject = Object.Instantiate(prefab);
        ItemInventory item = itemObject.GetComponent<ItemInventory>();
        // withLevelsUpdate picks the hat record to name the card; otherwise the upgrade record is
        // used.
        item.itemName = itemUP.withLevelsUpdate ? itemUP.hh.name : itemUP.uh.name;
        item.SetIcon();
        item.IsEquipped = true;
        item.IsHat = itemUP.withLevelsUpdate;
        if (item.IsHat)
        {
            // Other hat cards are unequipped and their worn instances destroyed before this hat is
            // put on.
            if (inventory.FindAll(c => (c.itemName != itemUP.hh.name && c.isHat)).Count() != 0)
            {
                var hats = inventory.FindAll(c2 => ((c2.itemName != itemUP.hh.name) && c2.isHat));
                hats.ForEach(c2 => c2.IsEquipped = false);
                hats.ForEach(c2 => c2.DestroyHat());
                Stats.instance.hats.Find(c3 => c3.name == itemUP.hh.name).Equipped = true;
            }
            item.EquipHat();
        }
        else
        {
            Stats.instance.updates.Find(c3 => c3.name == itemUP.uh.name).Equipped = true;
        }
        item.transform.parent = panel.transform;
        item.transform.localPosition = new Vector3(localPos.x + (delta * inventory.Count), localPos.y, localPos.z);
        inventory.Add(item);
        softClip.UpdateClipList();
        // The card is added hidden, with its object and all children deactivated.
        itemObject.SetActiveRecursively(false);
    }

    private void Update()
    {
        FillEmptyInventory();
        if (!canScroll)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            isScrolling = true;
            lastMousePos = Input.mousePosition;
            touchDelta = Vector3.zero;
            pressPos = Input.mousePosition;
        }
        if (Input.GetMouseButtonUp(0))
        {
            isBlocking = false;
            isScrolling = false;
            touchDelta = Vector3.zero;
            lastMousePos = Vector3.zero;
        }

        Vector3 msPos = Input.mousePosition;

        if (isScrolling)
        {
            touchDelta = msPos - lastMousePos;
            lastMousePos = msPos;
            // A movement of more than five pixels from the press point flags the gesture as a
            // drag.
            if (Mathf.Abs(pressPos.x - Input.mousePosition.x) > 5)
            {
                isBlocking = true;
            }
        }
        Vector3 localPosition = panel.transform.localPosition;
        // A move that would leave the range from 0 down to -delta*(count-3) is dropped for the
        // frame, not clamped. With delta 200 and five cards the range is 0 to -400, so from -350 a
        // step of -60 is ignored. With three or fewer cards no nonzero move passes.
        if (((localPosition.x + touchDelta.x) > 0) || ((localPosition.x + touchDelta.x) < (-delta * (inventory.Count - 3))))
        {
            return;
        }
        panel.transform.localPosition = (panel.transform.localPosition + new Vector3(touchDelta.x, 0f, 0f));
    }

    private void FillEmptyInventory()
    {
        // The placeholder exists only while the inventory is empty: it is loaded from the empty
        // resource, then destroyed once any card exists.
        if ((inventory.Count == 0) && (empty == null))
        {
            this.empty = Instantiate(Resources.Load("empty")) as GameObject;
            this.empty.transform.parent = panel.transform;
            this.empty.transform.localPosition = new Vector3(0, -77, -50);
        }
        else if ((inventory.Count > 0) && (empty != null))
        {
            Destroy(this.empty.gameObject);
        }
    }
}
