/*
 * Registers itself as the static Instance on Awake. Start reads the "Controls" preference into
 * arrowContol and cuts the move speed to a quarter on every platform except Android and iPhone.
 * Each frame, pressing Space or touching this object's own collider plays a random one of the
 * first four animations of _openCloseAnim. GetBodyTransform returns _rotator.
 */
using System;
using UnityEngine;

public class Cheburek2 : MonoBehaviour
{
	[SerializeField]
	private GameObject _eyes;
	private bool _isBlock;
	private bool _isPillEyes;
	[SerializeField]
	private GameObject _magicEyes;
	[SerializeField]
	private float _moveSpeed = 500;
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
	public bool arrowContol;
	private int reachedLevel;
	[SerializeField]
	public float speedTMP = 1f;

	public static Cheburek2 Instance { get; private set; }

	private void Awake()
	{
		Cheburek2.Instance = this;
	}

	private void Start()
	{
		// A missing key reads as 0, so arrowContol stays false until a nonzero value has been
		// saved.
		this.arrowContol = (PlayerPrefs.GetInt("Controls", 0) != 0);
		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
		{
			// For example, the default 500 becomes 125.
			this._moveSpeed /= 4f;
		}
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space) && this._openCloseAnim)
		{
			// The integer Random.Range excludes its upper bound, so indices 0 to 3 are picked, and
			// the animations list needs at least four entries.
			this._openCloseAnim.Play(this._openCloseAnim.animations[UnityEngine.Random.Range(0, 4)].name);
		}
		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			Ray ray = Camera.main.ScreenPointToRay(touch.position);
			RaycastHit raycastHit;
			// Only the first touch is tested, and it counts only when the nearest hit along the
			// ray is this object's collider.
			if (Physics.Raycast(ray, out raycastHit, float.PositiveInfinity) && raycastHit.collider.gameObject == base.gameObject)
			{
				this._openCloseAnim.Play(this._openCloseAnim.animations[UnityEngine.Random.Range(0, 4)].name);
			}
		}
	}

	public Transform GetBodyTransform()
	{
		return this._rotator;
	}
}
