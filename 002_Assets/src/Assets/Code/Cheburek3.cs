/*
 * Controls the character object. Awake publishes it through the static Instance. Show toggles the
 * whole hierarchy but keeps the mouth foreground and the eating animation hidden. Update plays a
 * random open-close animation on Space, or when the first touch's ray hits this object's collider.
 */
using System;

using UnityEngine;

public class Cheburek3 : MonoBehaviour
{
    void Awake()
    {
        Instance = this;
    }

    [SerializeField]
    public float speedTMP = 1f;
    void Start()
    {
        // On platforms other than Android and iPhone the serialized move speed is quartered, so
        // 500 becomes 125.
        if ((Application.platform != RuntimePlatform.Android) && (Application.platform != RuntimePlatform.IPhonePlayer)) { _moveSpeed /= 4; }
    }

    public static Cheburek3 Instance { get; private set; }
	private float Move { get; set; }

	public void Show(bool show)
	{
		gameObject.SetActiveRecursively(show);
		if (show)
		{
			// SetActiveRecursively(true) above also turns these children on, so they are switched
			// off again.
			_mouthForeground.SetActiveRecursively(false);
			_cheburekEat.gameObject.SetActive(false);
		}
	}

	private bool _isBlock;

    void Update()
    {
		if (Input.GetKeyDown(KeyCode.Space))
		{
			// Integer Random.Range excludes its upper bound, so it picks one of the first four
			// clips (index 0 to 3), and the animation needs at least four entries.
			_openCloseAnim.Play(_openCloseAnim.animations[UnityEngine.Random.Range(0, 4)].name);
		}
		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			Ray ray = Camera.main.ScreenPointToRay(touch.position);
			RaycastHit hit;
			if ((Physics.Raycast(ray, out hit, Mathf.Infinity)) && (hit.collider.gameObject == gameObject))
			{
				_openCloseAnim.Play(_openCloseAnim.animations[UnityEngine.Random.Range(0, 4)].name);
			}
		}
    }

    public Transform GetBodyTransform()
    {
        return _rotator;
    }

    private int reachedLevel;

    [SerializeField]
    private exSpriteAnimation _cheburekEat;
    [SerializeField]
    private UnityEngine.GameObject _eyes;

    [SerializeField]
    private float _moveSpeed = 500f;
	
    private bool _isPillEyes;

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
}
