/*
 * Drives the player character: on Android and iPhone builds it reads device tilt unless arrow
 * control was chosen, otherwise the left and right arrow keys, and turns that input into
 * horizontal movement, a capped body lean and parallax layers moving in opposite directions. One
 * instance is published through Instance, and its public methods trigger mouth animations,
 * particle bursts, spawned flies, eye overlays and a hat chosen from Stats. Short effects run as
 * coroutines started by name, so they can be stopped by the same name. The Align coroutine eases
 * the lean back to upright whenever movement stops.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;

public class Cheburek : MonoBehaviour
{
    [SerializeField]
    private Transform _body;
    [SerializeField]
    private exSpriteAnimation _cheburekEat;
    [SerializeField]
    private GameObject _eyes;

    /// <summary>
    /// Flies spawned by Puk, oldest first. The list is created in Start, so Puk depends on Start
    /// having already run.
    /// </summary>
    private List<GameObject> _fliesList;
    [SerializeField]
    private GameObject _flyPrefab;
    /// <summary>
    /// Hat instance currently attached to the body; PlaceHat destroys it before attaching a new
    /// one.
    /// </summary>
    private GameObject _hat;
    [SerializeField]
    private bool _isActive = false;
    [SerializeField]
    private bool _isBlock;
    private bool _isPillEyes;
    /// <summary>
    /// Last tilt value that differed from the previous one by more than 0.01; Update compares
    /// against it to decide when to start or stop the walk animation.
    /// </summary>
    private float _lastAcceleration;
    [SerializeField]
    private GameObject _magicEyes;
    [SerializeField]
    private GameObject _mouthForeground;
    [SerializeField]
    private exSpriteAnimation _openCloseAnim;
    [SerializeField]
    private Transform _parallaxBackground;
    [SerializeField]
    private Transform _parallaxJunk;
    private GameObject _pillEyes;
    private GameObject _rainbow;
    [SerializeField]
    private Transform _rotator;
    [SerializeField]
    private GameObject _spitPrefab;
    [SerializeField]
    private Animation _swallow;
    [SerializeField]
    private Animation _walk;
    /// <summary>
    /// Top horizontal speed in units per second at full input. Start divides it by four on
    /// platforms other than Android and iPhone.
    /// </summary>
    [SerializeField]
    private float _moveSpeed = 500f;
    [SerializeField]
    public bool arrowContol;
    public bool isSlow;
    public int lives;
    /// <summary>
    /// Current horizontal input, roughly -1 to 1: raw tilt on mobile, or ±0.5 from the arrow keys.
    /// </summary>
    private float move;

    /// <summary>
    /// Object of puk which go out from angelus
    /// </summary>
    private GameObject pukGO;
    private int reachedLevel;
    [SerializeField]
    public float speedTMP = 1f;
    private ParticleSystem spit;
    private GameObject spitGO;

    /// <summary>
    /// Backing delegate for onMagic; MagicEye raises it with the same flag it receives.
    /// </summary>
    event Action<bool> _onMagic;

    public event Action<bool> onMagic
    {
        add { _onMagic += value; }
        remove { _onMagic -= value; }
    }

    public bool IsPillEyes
    {
        get { return _isPillEyes; }
        // Setting true hides the normal eyes, attaches a pill_eyes instance to the body 5 units
        // nearer the camera, and starts a new rainbow. Setting false ends the rainbow if one
        // exists, restores the normal eyes and destroys the pill eyes.
        set
        {
            if (value)
            {
                _eyes.gameObject.SetActive(false);
                _eyes.SetActiveRecursively(false);
                _pillEyes = Instantiate(Resources.Load("pill_eyes")) as GameObject;
                _pillEyes.transform.parent = _body;
                Vector3 tmp = _eyes.transform.position;
                tmp.z -= 5;
                _pillEyes.transform.position = tmp;
                _rainbow = Instantiate(Resources.Load("rainbow")) as GameObject;
                _rainbow.SendMessage("StartRainbow");
            }
            else
            {
                if (_rainbow)
                {
                    _rainbow.SendMessage("EndRainbow");
                }
                _eyes.gameObject.SetActive(true);
                _eyes.SetActiveRecursively(true);
                Destroy(_pillEyes);
            }

            _isPillEyes = value;
        }
    }

    /// <summary>
    /// Assigned in both Awake and Start, so the most recently started Cheburek is the one exposed.
    /// </summary>
    public static Cheburek Instance
    {
        get;
        private set;
    }

    public bool isActive
    {
        get { return _isActive; }
        set { _isActive = value; }
    }

    public bool isBlock
    {
        get { return _isBlock; }
        set { _isBlock = value; }
    }

    /// <summary>
    /// The setter is public but the getter is private: key handling writes the value, then
    /// StartMove reads it back.
    /// </summary>
    public float Move
    {
        private get { return move; }

        set { move = value; }
    }

    public void DestroyRainbow()
    {
        if (_rainbow)
        {
            Destroy(_rainbow.gameObject);
        }
    }

    /// <summary>
    /// When showing, the mouth foreground and the eat animation are switched off again, because the
    /// recursive activation just turned them on.
    /// </summary>
    public void Show(bool show)
    {
        gameObject.SetActiveRecursively(show);

        if (show)
        {
            _mouthForeground.SetActiveRecursively(false);
            _cheburekEat.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Creates the puk and spit particle objects once. Spit is parented at local (0, -20, -100) so
    /// its particles appear at the mouth.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        pukGO = Instantiate(Resources.Load("puk")) as GameObject;
        spitGO = Instantiate(_spitPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        spitGO.transform.parent = transform;
        spitGO.transform.localPosition = new Vector3(0, -20, -100);
        spit = spitGO.GetComponent<ParticleSystem>();
    }

    private void Start()
    {
        Instance = this;
        _fliesList = new List<GameObject>();
        // The body reference is redirected to the rotator, so pill eyes and hats follow the lean.
        _body = _rotator;
        PlaceHat();
        arrowContol = PlayerPrefs.GetInt("Controls",0) == 0 ? false : true;

        // Slows desktop movement, e.g. 500 becomes 125 units per second at full input.
        if ((Application.platform != RuntimePlatform.Android) && (Application.platform != RuntimePlatform.IPhonePlayer))
	        _moveSpeed /= 4;
    }

    /// <summary>
    /// Uses the first hat in Stats that is marked Equipped. It loads a resource with that hat's
    /// name, parents it to the rotator, and applies the posMax and scaleMax from its Hat component.
    /// With nothing equipped, the character stays hatless.
    /// </summary>
    internal void PlaceHat()
    {
        if (_hat != null)
            Destroy(_hat.gameObject);

        if (Stats.instance.hats.Find(c => c.Equipped == true) != null)
        {
            HatsHolder h = Stats.instance.hats.Find(c => c.Equipped == true);

            _hat = (GameObject)Instantiate(Resources.Load(h.name));
            Hat hat = _hat.GetComponent<Hat>();
            hat.transform.parent = Instance.GetBodyTransform();
            hat.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            hat.transform.localPosition = hat.posMax;
            hat.transform.localScale = hat.scaleMax;
        }
    }

    public void HatBlink()
    {
        // Stopping first means a repeated call restarts the fade from transparent.
        StopCoroutine("cor_HatBlink");
        StartCoroutine("cor_HatBlink");
    }

    private IEnumerator cor_HatBlink()
    {
        exSprite sprite = _hat.GetComponent<exSprite>();
        // Fade length is 3 seconds minus the shapka level; for example, level 1 gives 2 seconds.
        // Level 3 gives zero, and the coroutine exits without touching alpha.
        float duration = 3 -(Stats.instance.hats.Find(c => c.name == "shapka").level);
        float t = 0.0f;
        float currentTime = 0.0f;

        if (duration == 0)
            yield break;

        while (t <= 1.0f)
        {
            // For t between 0 and 1 this Lerp returns t itself, so alpha equals the elapsed
            // fraction of the fade.
            t = Mathf.Lerp(0.0f, 1.0f, t);
            Color c = sprite.color;
            c.a = t;
            sprite.color = c;
            currentTime += Time.deltaTime;
            t = currentTime / duration;

            yield return null;
        }

        // Forces full opacity, since the last loop step can stop just short of 1.
        Color color = sprite.color;
        color.a = 1;
        sprite.color = color;
    }

    private void Update()
    {
        if (((Application.platform == RuntimePlatform.Android) || (Application.platform == RuntimePlatform.IPhonePlayer)) && !arrowContol)
        {
            move = Input.acceleration.x;

            // Only acts when the tilt has changed by more than 0.01 since the last recorded value,
            // which filters sensor jitter.
            if (Math.Abs(move - _lastAcceleration) > 0.01)
            {
                if (Mathf.Abs(_lastAcceleration) >= 0.1f)
                {
                    if (move < 0.1f || move > 0.1f)
                        _walk.Play();
                }

                // A tilt within ±0.1 counts as neutral: the lean is straightened and walking
                // stops.
                if (move >= -0.1f && move <= 0.1f)
                {
                    StartCoroutine("Align");
                    _walk.Stop();
                }
                _lastAcceleration = move;
            }

            // The same dead zone gates movement. For example, a tilt of 0.05 does nothing, while
            // 0.3 moves at 30% of speed.
            if (move <= -0.1f || move >= 0.1f)
                MoveChar(move);
        }
        else
        {
            // Release is handled before the held-key checks, so holding the other arrow resumes
            // movement in the same frame.
            if (Input.GetKeyUp(KeyCode.LeftArrow) || Input.GetKeyUp(KeyCode.RightArrow))
            {
                StopMove();
            }
            
            if(Input.GetKey(KeyCode.LeftArrow))
            {
                // Keys give half input, so on desktop the character moves at 125 × 0.5 = 62.5
                // units per second.
                Move = -0.5f;
                StartMove();
            }
            else if(Input.GetKey(KeyCode.RightArrow))
            {
                Move = 0.5f;
                StartMove();
            }
        }
    }

    public void StopMove()
    {
        Move = 0;
        _walk.Stop();
        StartCoroutine("Align");
    }

    public void StartMove()
    {
        // Cancels any running Align so the lean is not pulled upright while moving. Checking
        // isPlaying avoids restarting the walk clip every frame.
        StopCoroutine("Align");

        if (!_walk.isPlaying)
            _walk.Play();

        MoveChar(Move);
    }

    private void MoveChar(float acceleration)
    {
        // No movement at all while Game.isHandHolding is true.
        if (Game.isHandHolding == true)
        {
            return;
        }

        Vector3 pos = transform.position;
        float accA = Mathf.Abs(acceleration);
        float speed = 0;

        // With the krug hat equipped and isSlow set, speed is divided by a level factor. For
        // example, level 1 gives 500 / 1.5 ≈ 333, and level 3 or higher gives no slowdown.
        if (Stats.instance.hats.Find(c => c.name == "krug").Equipped && isSlow == true)
        {
            int krugLevel = Stats.instance.hats.Find(c => c.name == "krug").level;
            float slowdown = 0; //skorost' hoda
            switch (krugLevel)
            {
                case 0:
                    slowdown = 2f;
                    break;
                case 1:
                    slowdown = 1.5f;
                    break;
                case 2:
                    slowdown = 1.3f;
                    break;
                default:
                    slowdown = 1.0f;
                    break;
                    
            }
                
            speed = _moveSpeed / slowdown;
        }
        else
        {
            speed = _moveSpeed;
        }

        // Mathf.Lerp clamps accA to 0..1, so the speed never exceeds speed and the sign of
        // acceleration only selects the direction.
        float move = Mathf.Lerp(0, speed, accA);
        Vector3 posBG = _parallaxBackground.position;
        Vector3 posJunk = _parallaxJunk.position;

        // Moving left also shifts the background left and the junk layer right, each at a quarter
        // of the speed. The body rotates at 50 degrees per second, capped at a 5-degree lean.
        if (acceleration < 0)
        {
            pos.x -= move * Time.deltaTime;
            posBG.x -= move / 4 * Time.deltaTime;
            posJunk.x += move / 4 * Time.deltaTime;
            _rotator.Rotate(0, 0, 50 * Time.deltaTime);
            Vector3 euler = _rotator.eulerAngles;

            if (euler.z > 5 && euler.z < 180)
                euler.z = 5;

            _rotator.eulerAngles = euler;
        }
        else if (acceleration > 0)
        {
            pos.x += move * Time.deltaTime;
            posBG.x += move / 4 * Time.deltaTime;
            posJunk.x -= move / 4 * Time.deltaTime;
            _rotator.Rotate(0, 0, -50 * Time.deltaTime);
            Vector3 euler = _rotator.eulerAngles;
            // Euler angles run from 0 to 360, so a -5 degree lean appears as 355. Angles between
            // 180 and 355 are clamped to it.
            if (euler.z < 355 && euler.z > 180)
                euler.z = 355;
            _rotator.eulerAngles = euler;
            

        }

        // The character stays within ±125. GetAcceleration relies on this bound to return values
        // from -1 to 1.
        pos.x = Mathf.Clamp(pos.x, -125, 125);
        posBG.x = Mathf.Clamp(posBG.x, -40, 40);
        posJunk.x = Mathf.Clamp(posJunk.x, -22, 22);
        _parallaxJunk.position = posJunk;
        _parallaxBackground.position = posBG;
        transform.position = pos;
    }

    /// <summary>
    /// Slerps the rotator from its current rotation to z = 0 over half a second, keeping the x and
    /// y angles.
    /// </summary>
    private IEnumerator Align()
    {
        float duration = 0.5f;
        float currentTime = 0.0f;
        float t = 0.0f;
        Vector3 eulerAngles = _rotator.eulerAngles;
        Quaternion startRotation = Quaternion.Euler(eulerAngles);

        eulerAngles.z = 0;
        Quaternion endRotation = Quaternion.Euler(eulerAngles);

        while (t <= 1.0f)
        {
            _rotator.rotation = Quaternion.Slerp(startRotation, endRotation, t);
            currentTime += Time.deltaTime;
            t = currentTime / duration;

            yield return null;
        }
	}

    public exSprite GetBody()
    {
        return _rotator.gameObject.GetComponent<exSprite>();
    }

    [Obsolete]
    private IEnumerator Move1(bool left = true)
    {
        StopCoroutine("Align");
        float duration = 0.25f;
        float currentTime = 0.0f;
        float i = 0.0f;
        Vector3 eulerAngles = _rotator.eulerAngles;
        Quaternion startRotation = Quaternion.Euler(eulerAngles);

        eulerAngles.z = left ? 4 : -4;
        Quaternion endRotation = Quaternion.Euler(eulerAngles);

        while (i <= 1.0f)
        {
            _rotator.rotation = Quaternion.Slerp(startRotation, endRotation, i);
            currentTime += Time.deltaTime;
            i = currentTime / duration;

            yield return null;
        }
    }
    
    /// <summary>
    /// Swaps the mouth foreground for the eat animation until the default clip finishes playing,
    /// then swaps back.
    /// </summary>
    private IEnumerator Eat()
    {
        _cheburekEat.gameObject.SetActive(true);
        _mouthForeground.SetActive(false);
        _cheburekEat.PlayDefault();

        while (_cheburekEat.IsPlaying(""))
            yield return null;

        _cheburekEat.gameObject.SetActive(false);
        _mouthForeground.SetActive(true);
    }

    public void SwallowBad()
    {
        StartCoroutine("Eat");
    }

    [Obsolete]
    public void SwallowGood()
    {
        _swallow.Play();
    }

    public void BiteNow()
    {
        StartCoroutine("Bite");
    }

    private IEnumerator Bite()
    {
        // Plays char_bite in place of the mouth foreground and restores the foreground once the
        // clip ends.
        _openCloseAnim.Play("char_bite");
        _openCloseAnim.gameObject.SetActive(true);
        _mouthForeground.SetActiveRecursively(false);

        while (_openCloseAnim.IsPlaying(""))
            yield return null;

        _openCloseAnim.gameObject.SetActive(false);
        _mouthForeground.SetActiveRecursively(true);
    }

    /// <summary>
    /// Stops both mouth animations and resets the bite sprite. StopAllCoroutines also cancels
    /// Align, Eat, Bite and any hat fade, leaving the mouth foreground hidden.
    /// </summary>
    public void Restart()
    {
        StopCoroutine("Bite");
        _cheburekEat.Stop();
        _cheburekEat.gameObject.SetActiveRecursively(false);
        _openCloseAnim.Stop();
        _openCloseAnim.SetDefaultSprite();
        StopAllCoroutines();
        _mouthForeground.SetActiveRecursively(false);
    }

    /// <summary>
    /// Keeps _isBlock true while the mouth is closed. It waits for the left mouse button or touch
    /// to be released and for the close clip to finish, then plays char_open before clearing the
    /// flag.
    /// </summary>
    private IEnumerator cor_Block()
    {
        _isBlock = true;
        _openCloseAnim.gameObject.SetActive(true);
        _mouthForeground.SetActiveRecursively(false);
        _openCloseAnim.Play("char_close");

        while (!Input.GetMouseButtonUp(0))
            yield return null;

        while (_openCloseAnim.IsPlaying(""))
            yield return null;

        _openCloseAnim.Play("char_open");

        while (_openCloseAnim.IsPlaying(""))
            yield return null;

        _openCloseAnim.gameObject.SetActive(false);
        _mouthForeground.SetActiveRecursively(true);
        _isBlock = false;
    }

    /// <summary>
    /// Spawns a fly 100 units above the character and keeps at most three. On the fourth call, the
    /// first fly is sent Die and dropped from the list. The puk particles are then replayed at
    /// local (-20, -100, 100).
    /// </summary>
    public void Puk()
    {
        Vector3 pos = transform.position;
        pos.y += 100;
        var go = Spawner.Spawn(_flyPrefab, pos, Quaternion.identity);
        _fliesList.Add(go);

        if (_fliesList.Count > 3)
        {
            _fliesList[0].SendMessage("Die");
            _fliesList.RemoveAt(0);
        }
        
        go.transform.parent = transform;
        pukGO.transform.parent = transform;
        pukGO.transform.localPosition = new Vector3(-20, -100, 100);
        ParticleSystem pukParticle = pukGO.GetComponent<ParticleSystem>();
        pukParticle.Play();
    }

    public void Spit()
    {
        spit.Emit(4);
    }

    /// <summary>
    /// Unparents each fly before handing it to Spawner.Destroy, then empties the list.
    /// </summary>
    private void DestroyFly()
    {
        foreach (GameObject fly in _fliesList)
        {
            fly.transform.parent = null;
            Spawner.Destroy(fly.gameObject);
        }
        _fliesList.Clear();
    }

    /// <summary>
    /// Maps position to -1..1 using the ±125 clamp; for example, x = 62.5 returns 0.5.
    /// </summary>
    public float GetAcceleration()
    {
        float posX = transform.position.x;
        return posX / 125;
    }

    /// <summary>
    /// Showing replaces any existing magic-eyes overlay with a fresh one under the eyes at local z
    /// -1. Hiding destroys it. The onMagic event is raised either way.
    /// </summary>
    internal void MagicEye(bool show)
    {
        if (show)
        {
            _onMagic(true);
            if (_magicEyes)
            {
                Destroy(_magicEyes.gameObject);
            }
            _magicEyes = Instantiate(Resources.Load("magic_Eyes")) as GameObject;
            _magicEyes.transform.parent = _eyes.transform;
            _magicEyes.transform.localPosition = new Vector3(0, 0, -1);
        }
        else
        {
            _onMagic(false);
            if (_magicEyes != null)
            {
                Destroy(_magicEyes.gameObject);
            }
        }
    }

    internal Transform GetBodyTransform()
    {
        return _rotator;
    }
}
