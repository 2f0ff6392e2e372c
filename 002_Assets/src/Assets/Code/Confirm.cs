/*
 * Purchase confirmation dialog. Show scales it to full size. Either button raises Bought, true for
 * yes and false for no, then hides the dialog by scaling it to zero. The price label, an optional
 * atlas sprite and a survival layout are set through properties before showing.
 */
using System;

using UnityEngine;

public class Confirm : MonoBehaviour
{
	public event Action<bool> Bought
	{
		add
		{
			// Public add and remove pass straight to the private _Bought event, so only this class
			// can raise it.
			_Bought += value;
		}
		remove
		{
			_Bought -= value;
		}
	}

    public string LblPrice
    {
        get
        {
            return _lblPrice.text;
        }
        set
        {
            _lblPrice.text = value;
        }
    }

    public string Sprite
    {
        set
        {
            // The sprite name is also written into the price label before the atlas lookup.
            _lblPrice.text = value;

            int index = _atlas.GetIndexByName(value);

            if (index != -1)
            {
                if (_sprite != null)
                    _sprite.SetSprite(_atlas, index);
            }
        }
    }


    [SerializeField]
    private bool isSurv;

    public bool IsSurv
    {
        get
        {
            return this.isSurv;
        }
        set
        {
            this.isSurv = value;
            // True lifts the holder 40 units up in local space and shows the survival text; each
            // object is skipped when it is unassigned.
            if (value)
            {
                if(holder != null)
                    holder.transform.localPosition = new Vector3(0, 40, 0);
                if(survText != null)
                    survText.SetActive(true);
            }
            else
            {
                if (holder != null)
                    holder.transform.localPosition = Vector3.zero;
                if (survText != null)
                    survText.SetActive(false);
            }
        }
    }

    [SerializeField]
    private GameObject holder;
    [SerializeField]
    private GameObject survText;
    void Start()
    {
        _btnYes.onDown += _btnYes_onDown;
        _btnNo.onDown += _btnNo_onDown;
    }

	void _btnNo_onDown()
	{
		_Bought(false);
		Hide();
	}

	void _btnYes_onDown()
	{
		_Bought(true);
		Hide();
	}

    public void Show()
    {
		transform.localScale = Vector3.one;
    }

	private void Hide()
	{
		// Hiding also resets the survival layout for the next Show.
		IsSurv = false;
        transform.localScale = Vector3.zero;
	}

	[SerializeField]
	private exAtlas _atlas;
	[SerializeField]
	private ButtonCore _btnNo;
	[SerializeField]
	private ButtonCore _btnYes;
	[SerializeField]
	private exSpriteFont _lblPrice;
	[SerializeField]
	private exSprite _sprite;	
	private event Action<bool> _Bought;
}
