/*
 * Slides _moveTarget on y between 860 and 0 and reports progress through four events. Show
 * activates the object, fires onShowing and runs cor_Show with an elastic ease over 0.75 s. Hide
 * fires onHiding and runs the slide back linearly in 0.3 s, then deactivates the object and fires
 * onHided. Timing uses real time, so popups still animate while Time.timeScale is 0. Subclasses
 * may override Show or Hide and raise the events through the On* methods.
 */
using UnityEngine;
using System.Collections;

public class PopupCore : MonoBehaviour {

    const float DURATION = 0.75f;
    const float FROM = 860f;
    const float TO = 0f;

    [SerializeField] protected Transform _moveTarget;


    /// <summary>
    /// Each delegate starts as a no-op, so invoking it never hits null when nothing has subscribed.
    /// </summary>
    protected System.Action<PopupCore> _onShowing = delegate(PopupCore a) { };
    protected System.Action<PopupCore> _onShowed  = delegate(PopupCore a) { };
    protected System.Action<PopupCore> _onHiding  = delegate(PopupCore a) { };
    protected System.Action<PopupCore> _onHided   = delegate(PopupCore a) { };

    public event System.Action<PopupCore> onShowing {
        add { _onShowing += value; }
        remove { _onShowing -= value; }
    }

    public event System.Action<PopupCore> onShowed
    {
        add { _onShowed += value; }
        remove { _onShowed -= value; }
    }

    public event System.Action<PopupCore> onHiding
    {
        add { _onHiding += value; }
        remove { _onHiding -= value; }
    }

    public event System.Action<PopupCore> onHided
    {
        add { _onHided += value; }
        remove { _onHided -= value; }
    }

    public PopupCore()
    {
        onHided += delegate(PopupCore a) { };
        onHiding += delegate(PopupCore a) { };
        onShowed += delegate(PopupCore a) { };
    }

    public virtual void Show()
    {
        gameObject.SetActiveRecursively(true);
        
        // Stopping by name means a Hide that interrupts a Show leaves only one coroutine moving
        // the target.
        StopCoroutine("cor_Show");
        StartCoroutine("cor_Show", true);

        _onShowing(this);
    }

    public virtual void Hide()
    {
        _onHiding(this);

        StopCoroutine("cor_Show");
        StartCoroutine("cor_Show", false);
    }

    public virtual void OnShowed(PopupCore popup) { _onShowed(popup); }
    public virtual void OnHided(PopupCore popup) { _onHided(popup); }
    public virtual void OnShowing(PopupCore popup) { _onShowing(popup); }
    public virtual void OnHiding(PopupCore popup) { _onHiding(popup); }

	protected virtual IEnumerator cor_Show(bool show)
	{
	    float t = 0f;
		float elapsedTime = 0f;
		float lastTime = Time.realtimeSinceStartup;
		Vector3 pos = Vector3.zero;
		float duration = DURATION;

		float from;
		float to;
		EasingFunction ease;

		if(show)
		{
			from = FROM;
			to = TO;
			ease = Mathfx.EaseOutElastic;			
		}
		else{
			from = TO;
			to = FROM;
			ease = Mathf.Lerp;
			// 0.75 / 2.5 gives a 0.3 s hide.
			duration /= 2.5f;
		}

	    while (t <= 1f)
	    {
	        pos = _moveTarget.position;
	        pos.y = ease(from, to, t);
            _moveTarget.position = pos;

	        // Uses real time, measured frame to frame, so Time.timeScale has no effect.
	        elapsedTime += Time.realtimeSinceStartup - lastTime;
	        t = elapsedTime / duration;
	        lastTime = Time.realtimeSinceStartup;
			
	        yield return null;
	    }

        // The final ease value at t = 1 is applied here, because the loop can end before reaching
        // it.
        pos = _moveTarget.position;
        pos.y = ease(from, to, 1f);
        _moveTarget.position = pos;

	    if(show)
	    {
	        _onShowed(this);
	    }
	    else {
            gameObject.SetActiveRecursively(false);
	        _onHided(this);
	    }
	}    

    /// <summary>
    /// Both Mathfx.EaseOutElastic and Mathf.Lerp fit this signature.
    /// </summary>
    private delegate float EasingFunction(float from, float to, float t);
}
