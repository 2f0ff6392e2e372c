/*
 * A popup whose close button destroys its GameObject directly, skipping the animated Hide, and
 * whose free-money button only logs.
 */
using UnityEngine;

public class PopupCandy : PopupCore
{
    [SerializeField] private ButtonCore close;
	[SerializeField] public ButtonCore _buttonfreemoney;
	// Use this for initialization
	void Awake () {
        close.onUp += CloseOnUp;
		_buttonfreemoney.onUp += _buttonFreeMoney_onUp;		
	}
	
	void CloseOnUp () {
        Debug.Log("Button CloseOnUp");
        Destroy(gameObject);
	}
	
	void _buttonFreeMoney_onUp()
	{
		Debug.Log("Button activated");
		
	}
	
}
