/*
 * Turns clicks and first-finger touches on this object's collider into onDown, on and onUp events.
 * It also offers virtual OnDownAction and OnUpAction hooks for subclasses. Unity's mouse callbacks
 * drive the press and release path. Update raycasts touches itself and, once a touch lands on this
 * object, fires only the held 'on' event each frame until the finger lifts. Every handler does
 * nothing while the component is disabled.
 */
using UnityEngine;

public abstract class ButtonCore : MonoBehaviour
{
    private Collider _collider;

    [SerializeField]
    private KeyCode[] _hotKeys;

    /// <summary>
    /// Set when touch 0 began over this object and cleared when it ends or is cancelled; it can
    /// also be set from outside through IsTouch.
    /// </summary>
    private bool _isTouch;

    /// <summary>
    /// When true, moving the pointer off the collider also raises onUp, not only the release hook.
    /// </summary>
    public bool controlButton;
    public bool isActive;

    public event OnButton onDown;

    public event OnButton on;

    public event OnButton onUp;

    public bool IsTouch
    {
        get { return _isTouch; }
        set { _isTouch = value; }
    }

    protected virtual void Awake()
    {
        _collider = GetComponent<Collider>();
        isActive = true;
    }

    protected virtual void Update()
    {
        if (Input.touchCount > 0)
        {
            Touch t = Input.GetTouch(0);
            switch (t.phase)
            {
                case TouchPhase.Began:

                    Ray ray = Camera.main.ScreenPointToRay(t.position);

                    RaycastHit hit;
                    // Only the nearest hit counts, so another collider in front of this one blocks
                    // the touch.
                    if (Physics.Raycast(ray, out hit, Mathf.Infinity))
                        if (hit.collider.gameObject == gameObject)
                        {
                            _isTouch = true;
                        }

                    break;
                case TouchPhase.Moved:
                case TouchPhase.Stationary:

                    if (_isTouch)
                    {
                        OnMouse();
                    }
                    break;
                case TouchPhase.Canceled:
                case TouchPhase.Ended:
                    _isTouch = false;
                    break;
            }
        }
    }

    protected void OnMouseDown()
    {
        if (enabled)
        {
            OnDownAction();
            if (onDown != null)
            {
                onDown();
            }
        }
    }

    protected void OnMouse()
    {
        if (enabled)
        {
            if (on != null)
            {
                on();
            }
        }
    }

    protected void OnMouseUpAsButton()
    {
        if (enabled)
        {
            OnUpAction();
            if (onUp != null)
            {
                Debug.Log("click");
                onUp();
            }
        }
    }

    protected void OnMouseExit()
    {
        if (enabled)
        {
            OnUpAction();
            if (controlButton && onUp != null)
            {
                onUp();
            }
        }
    }

    protected virtual void OnDownAction()
    {
    }

    protected virtual void OnUpAction()
    {
    }
}
