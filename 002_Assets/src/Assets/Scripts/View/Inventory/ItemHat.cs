/*
 * A shop hat button that switches to a sold state on its first press. The IsBought setter drives
 * the whole display. When bought it hides the candy icon, shows Sold on a yellow frame and
 * disables the button; otherwise it shows the price on a blue frame.
 */
using UnityEngine;

public class ItemHat : MonoBehaviour
{
    [SerializeField]
    private SpriteButton button;
    [SerializeField]
    private exSprite candy;
    [SerializeField]
    private exSpriteFont font;
    [SerializeField]
    private bool isBought;
    [SerializeField]
    private int price;

    private void button_onUp()
    {
        // Presses after purchase change nothing.
        if (isBought)
        {
            return;
        }
        this.IsBought = true;
    }

    private void OnEnable()
    {
        // A hat serialized as bought only has its candy icon hidden here, without the other sold
        // styling.
        if (isBought)
        {
            candy.gameObject.active = false;
        }
    }

    private void Start()
    {
        button.onUp += this.button_onUp;
    }

    public bool IsBought
    {
        get
        {
            return isBought;
        }
        set
        {
            isBought = value;
            candy.gameObject.active = !value;
            if (value)
            {
                font.anchor = exPlane.Anchor.MidCenter;
                font.text = "     Sold";
                button._normalFrame = button._pressedFrame = "Yellow-BTN";
                button.enabled = false;
            }
            else
            {
                font.anchor = exPlane.Anchor.MidLeft;
                font.text = price.ToString();
                button._normalFrame = button._pressedFrame = "BLUE-BTN";
            }
            button.SetCurrentSprite();
        }
    }
}
