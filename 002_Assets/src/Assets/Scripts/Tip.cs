/*
 * A tutorial tip that replaces PopupCore's slide with Animation clips. Start shows it: tip_show
 * plays, then Time.timeScale goes to 0 and the back button turns on. Back restores time and hides
 * it: the smoke and tip_hide clips play, then it sets hideTip and EggBreaker.canBreak, clears
 * Stats.currentTip and destroys itself and its smoke. Type t21 routes a button to achievements;
 * other types optionally route one to the shop or updates.
 */
using UnityEngine;
using System.Collections;

public class Tip : PopupCore {
	
	[SerializeField] ButtonCore _btnBack;
    [SerializeField] internal TipType _type;
	[SerializeField] public bool isShownOnce = false;
    [SerializeField] ButtonCore ach;
    [SerializeField] ButtonCore shop;
    GameObject smoke;
    public static bool hideTip = false;
    [SerializeField] bool update = false;

    void Awake()
	{
        _btnBack.onUp += _btnBack_onUp;
		onHided += Tip_onHided;
		onShowed += Tip_onShowed;
        hideTip = false;

        // A smoke instance is loaded from Resources for each tip and destroyed on hide or in
        // OnDestroy.
        smoke = (GameObject)Instantiate(Resources.Load("smoke"));

        if (_type == TipType.t21)
        {
            ach.onUp += ach_onUp;
        }
        else
        {
            if (shop != null)
                shop.onUp += shop_onUp;
        }
	}

    void shop_onUp()
    {
        if (update)
            PopupFinishLevel.Instance.GetUpdates();
        else
            PopupFinishLevel.Instance.GetShop();

        Destroy(gameObject);
    }

    void ach_onUp()
    {
        PopupFinishLevel.Instance.GetAchievements();
       
        Destroy(gameObject);
    }

    void Start()
    {
        Show();        
    }

	/// <summary>
	/// shop and ach are optional, so they are null-checked before handlers are removed.
	/// </summary>
	void OnDestroy()
	{
        if (smoke != null)
            Destroy(smoke.gameObject);

        _btnBack.onUp -= _btnBack_onUp;
		if (shop != null)
			shop.onUp -= shop_onUp;
		onHided -= Tip_onHided;
		onShowed -= Tip_onShowed;
		if (ach != null)
			ach.onUp -= ach_onUp;
	}

	void Tip_onShowed (PopupCore obj)
	{
		Time.timeScale = 0;
	}

	void Tip_onHided (PopupCore obj)
	{
		Time.timeScale = 1;
	}

	void _btnBack_onUp()
	{
		Time.timeScale = 1;
        Hide();
	}

	public override void Show()
	{
		OnShowing(this);
		StartCoroutine(Wait(true));
	}

	public override void Hide()
	{
        OnHiding(this);
		StartCoroutine(Wait(false));
	}

	private IEnumerator Wait(bool state)
	{
        // The back button stays off while a clip plays. Pausing is blocked while the tip shows and
        // allowed again on hide.
        _btnBack.enabled = false;
		GameController.instance.SetPauseEnabled(!state);
        if (state)
            GetComponent<Animation>().Play("tip_show");
        else
        {
            smoke.GetComponent<Animation>().Play("smoke_hide");
            GetComponent<Animation>().Play("tip_hide");
        }

		while(GetComponent<Animation>().isPlaying) yield return null;

		// The freeze is applied only after tip_show finishes.
		Time.timeScale = state ? 0 : 1;
		

        if (state)
        {
            _btnBack.enabled = true;
            OnShowed(this);
        }
        else
        {
            hideTip = true;
            EggBreaker.canBreak = true;
            OnHided(this);
            Destroy(smoke.gameObject);
            Stats.instance.currentTip = null;
            
            Destroy(gameObject);
        }
		
		yield break;
	}
}
