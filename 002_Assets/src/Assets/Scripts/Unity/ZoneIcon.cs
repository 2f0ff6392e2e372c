/*
 * Represents one zone tile. It forwards its button's release as an onZoneUp event that carries the
 * tile itself. The IsActive setter lays out every child in one pass: unlocked shows the star
 * label, score and ribble, while locked greys the sprite, shows the lock with lockMessage and
 * shows the candy. Zone 2 always ends up with stars, score and ribble hidden and the coming-soon
 * label shown, whichever value is set.
 */
using UnityEngine;

public class ZoneIcon : MonoBehaviour {
    
    [SerializeField]
    private ButtonCore _button;

    [SerializeField]
    private exSprite _candy;

    [SerializeField]
    public int zoneNumber;

    [SerializeField]
    private exSpriteFont _labelZoneIcon;

    [SerializeField]
    private exSpriteFont _lblLock;
    [SerializeField]
    private exSpriteFont _comingSoonLbl;

    [SerializeField]
    private exSpriteFont _lblScore;
    
    [SerializeField]
    public string lockMessage = string.Empty;

    [SerializeField]
    public string zoneName = string.Empty;

    [SerializeField]
    private GameObject _lock;

   
    [SerializeField]
    private exSprite _sprite;

    [SerializeField]
    private GameObject _stars;

    [SerializeField]
    private exSprite ribble;
    

    /// <summary>
    /// These explicit accessors add subscribers to the private delegate that _button_onUp invokes.
    /// </summary>
    public event System.Action<ZoneIcon> onZoneUp
    {
        add
        {
            _onZoneUp += value;
        }
        remove
        {
            _onZoneUp -= value;
        }
    }

    private System.Action<ZoneIcon> _onZoneUp;

    [SerializeField]
    private bool surv;
    [SerializeField]
    private string recordTxt;
    [SerializeField]
    private string survivalTxt;

    /// <summary>
    /// Setting true replaces the star label with survivalTxt padded by seven spaces and centred;
    /// setting false leaves the label as it is.
    /// </summary>
    private bool Surv {
        get { return surv; }
        set {
            surv = value;
            if (value) {
                _labelZoneIcon.enabled = true;
                _labelZoneIcon.text = "       " + survivalTxt;
                _labelZoneIcon.anchor = exSpriteFont.Anchor.MidCenter;
            } 
        }
    }

    public exSprite sprite
    {
        get
        {
            return _sprite;
        }
    }

    private bool _isActive = true;

    public bool IsActive
    {
        get
        {
                return _isActive;
        }
        set
        {
            // Every call first hides the candy renderer; only zone 1 turns it back on, and the
            // candy object is active only when the tile is locked.
            _candy.GetComponent<Renderer>().enabled = false;
            _sprite.color = value ? Color.white : Color.gray;
            _lblScore.gameObject.SetActive(value);
            _lock.SetActiveRecursively(!value);
            _lblLock.text = lockMessage;
            _labelZoneIcon.gameObject.SetActive(value);
            _stars.gameObject.SetActive(value);
            _stars.transform.localPosition = value ? new Vector3(44, 129, -1.5f) : new Vector3(100, -190, -1.5f);
            _stars.transform.localScale = value ? new Vector3(0.9f, 0.9f, 1) : new Vector3(1, 1, 1);
            _candy.gameObject.active = !value;
            if (Surv) {
                _stars.GetComponent<Renderer>().enabled = !value;
            }
            if (zoneNumber == 1) {
                _candy.GetComponent<Renderer>().enabled = true;
            }

            // _isActive and the button's enabled flag always take the same value here.
            _isActive = _button.enabled = value;


            ribble.gameObject.SetActive(value);
            _comingSoonLbl.enabled = false;
            // These overrides are applied last, so they win over the layout above for zone 2.
            if (zoneNumber == 2) {
                ribble.gameObject.SetActive(false);
                _stars.gameObject.SetActive(false);
                _lblScore.gameObject.SetActive(false);
                _comingSoonLbl.enabled = true;
            }
        }
    }

    private int starCount = 0;
    /// <summary>
    /// Fixed denominator for the star label: SetStarCount(12) shows "12/48".
    /// </summary>
    private int _maxStars = 48;

    void Awake() {
        _button.onUp += _button_onUp;
    }
    void _button_onUp() {
        // The null check lets a release with no subscribers pass without error.
        if (_onZoneUp != null) _onZoneUp(this);
    }

    public void SetStarCount(int nStars) {
        _labelZoneIcon.text = nStars + "/" + _maxStars;
        starCount = nStars;
    }

    public int GetStarCount() {
        return starCount;
    }

    public void SetScore(int score) {
        // recordTxt is joined directly to the number, with no separator added.
        _lblScore.text = recordTxt + score.ToString();
    }
}
