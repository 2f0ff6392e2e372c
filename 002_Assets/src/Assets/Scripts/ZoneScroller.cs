/*
 * Builds the zone and level select screens. Start creates a 4x4 grid of level icons, one zone icon
 * and one scroll thumb per zone name, and a survival button, and totals the stars of active zones.
 * Dragging runs cor_Scroll, which slides the zone panel, tracks _currentPanelPos and snaps to that
 * zone on release. Tapping a zone either loads the "test" scene for the zone named "surv" or fills
 * the level grid for that zone and swaps panels. Unlock state, stars and the current zone are read
 * from and written to Stats.instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ZoneScroller : MonoBehaviour
{
	/// <summary>
	/// Set true once a drag moves more than 15 units, and reset when the button is released.
	/// </summary>
	public static bool isScrollZones;
	/// <summary>
	/// Distance between neighbouring zone icons, which is also how far the panel moves per zone.
	/// </summary>
	private const int ZONE_ICON_OFFSET = 450;
	[SerializeField]
	private exAtlas[] _atlases;
	[SerializeField]
	private ButtonCore _buttonBack;
	/// <summary>
	/// Index of the zone the panel snaps to on release; its scroll thumb is drawn full.
	/// </summary>
	private int _currentPanelPos;
	private List<exSprite> _scrollThumbs = new List<exSprite>();
	[SerializeField]
	private GameObject _levelIconPrefab;
	private List<LevelIcon> _levelIcons = new List<LevelIcon>();
	[SerializeField]
	private GameObject _loadingScreenPrefab;
	[SerializeField]
	private Transform _panelLevels;
	[SerializeField]
	private Transform _panelThumbs;
	[SerializeField]
	private Transform _panelZones;
	[SerializeField]
	private GameObject _scrollThumbPrefab;
	private SpriteButton _survButton;
	[SerializeField]
	private int _totalStars;
	[SerializeField]
	private GameObject _zoneIconPrefab;
	[SerializeField]
	private exSpriteFont _zoneLbl;
	private List<ZoneIcon> _zoneIcons = new List<ZoneIcon>();
	[SerializeField]
	private string[] _zoneLockMessages;
	[SerializeField]
	private string[] _zoneNames;
	[SerializeField]
	private string zoneTxt = "Зона ";
	/// <summary>
	/// While false, zone taps are ignored, so releasing a drag over an icon does not open it.
	/// </summary>
	private bool canPush;
	[SerializeField]
	public static bool canScroll = false;
	[SerializeField]
	private NewMenu menuChanger;
	[SerializeField]
	private exSpriteFont totalStars;

	public int TotalStars
	{
		get
		{
			return this._totalStars;
		}
		set
		{
			this._totalStars = value;
		}
	}

	public static bool CanScroll
	{
		get
		{
			return ZoneScroller.canScroll;
		}
		set
		{
			ZoneScroller.canScroll = value;
		}
	}

	private void Awake()
	{
		this._buttonBack.onUp += this._buttonBack_onUp;
		this.menuChanger.onChooseMenu += this.menuChanger_onChooseMenu;
		this.canPush = true;
	}

	private void Start()
	{
		AudioPlayer.instance.PlayMusic("main2");
		int levelIndex = 0;
		// Rows are 130 units apart and columns 100, so i=1, j=2 sits at (200, -130). Unlock state
		// here uses zone 0 and is refreshed when a zone opens.
		for (int i = 0; i < 4; i++)
		{
			for (int j = 0; j < 4; j++)
			{
				LevelIcon levelIcon = UnityEngine.Object.Instantiate(this._levelIconPrefab).GetComponentInChildren<LevelIcon>();
				// The LevelIcon is on a child of the prefab instance, so its parent transform is
				// the one reparented and placed.
				levelIcon.transform.parent.parent = this._panelLevels;
				levelIcon.transform.parent.localPosition = new Vector2(j * 100, i * -130);
				levelIcon.isActive = this.GetLevelIsActive(0, levelIndex);
				levelIndex++;
				// levelIndex is incremented first, so the icons are numbered 1 to 16.
				levelIcon.SetLevelNumber(levelIndex);
				this._levelIcons.Add(levelIcon);
			}
		}
		this._panelLevels.gameObject.SetActiveRecursively(false);
		this.PlaceZones();
		int activeStars = 0;
		// _zoneLockMessages needs at least as many entries as _zoneNames. Zone k sits at x =
		// k*450, so zone 2 is at 900, and its thumb sits at x = k*40.
		for (int k = 0; k < this._zoneNames.Length; k++)
		{
			ZoneIcon zoneIcon = UnityEngine.Object.Instantiate(this._zoneIconPrefab).GetComponent<ZoneIcon>();
			zoneIcon.name = this._zoneNames[k];
			zoneIcon.zoneNumber = k;
			zoneIcon.lockMessage = this._zoneLockMessages[k];
			this.SetSpriteTexture(zoneIcon.sprite, this._zoneNames[k]);
			zoneIcon.transform.parent = this._panelZones;
			zoneIcon.transform.localPosition = new Vector2(k * ZONE_ICON_OFFSET, 90f);
			zoneIcon.SetStarCount(this.GetZoneStarCount(k));
			zoneIcon.IsActive = this.GetZoneIsActive(k);
			zoneIcon.SetScore(Stats.instance.GetScoreForZone(k));
			zoneIcon.onZoneUp += this.zoneIcon_onZoneUp;
			zoneIcon.zoneName = this._zoneNames[k];
			this._zoneIcons.Add(zoneIcon);
			// Only unlocked zones add to TotalStars.
			if (zoneIcon.IsActive)
			{
				activeStars += zoneIcon.GetStarCount();
			}
			exSprite scrollThumb = UnityEngine.Object.Instantiate(this._scrollThumbPrefab).GetComponent<exSprite>();
			scrollThumb.name = "scrollThumb_" + k;
			scrollThumb.transform.parent = this._panelThumbs;
			scrollThumb.transform.localPosition = new Vector2(k * 40, -195f);
			this._scrollThumbs.Add(scrollThumb);
		}
		// The survival button stays hidden under the level panel until ConfigSurvButton enables
		// it.
		GameObject survButtonObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("button_surv"));
		survButtonObject.transform.parent = this._panelLevels;
		survButtonObject.transform.localPosition = new Vector3(204f, -500f, 0f);
		this._survButton = survButtonObject.GetComponent<SpriteButton>();
		this._survButton.gameObject.SetActiveRecursively(false);
		this.TotalStars = activeStars;
		// This centres the thumb row. With three thumbs at 0, 40 and 80, the shift is -3*20+20 =
		// -40, giving -40, 0 and 40.
		this._panelThumbs.transform.Translate(-this._scrollThumbs.Count * 20 + 20, 0f, 0f);
		this.SetSpriteTexture(this._scrollThumbs[0], "scroll_thumb_full");
		// Stats can ask to reopen the level grid of the stored zone. The flag is cleared so this
		// happens once.
		if (Stats.instance.chooseMenuOrLevels)
		{
			this.canPush = true;
			this.zoneIcon_onZoneUp(this._zoneIcons[Stats.instance.currentZoneNumber]);
			Stats.instance.chooseMenuOrLevels = false;
		}
	}

	private bool GetSurvActive()
	{
		return Stats.instance.CheckSurvActive();
	}

	private void Update()
	{
		if (Input.GetMouseButtonDown(0) && ZoneScroller.canScroll)
		{
			// The drag coroutine is stopped by name before restarting, so only one drag is ever
			// tracked.
			base.StopCoroutine("cor_Scroll");
			base.StartCoroutine("cor_Scroll");
		}
	}

	private void menuChanger_onChooseMenu(bool isMenu)
	{
		this._panelZones.gameObject.active = !isMenu;
	}

	private void PlaceZones()
	{
		// This only resets the snapped index and the thumbs; it does not move _panelZones.
		this._currentPanelPos = 0;
		this.SetCurrentScrollThumb();
	}

	private void ShowZones()
	{
		this._panelZones.gameObject.SetActiveRecursively(true);
		this._panelThumbs.gameObject.SetActiveRecursively(true);
		this._panelLevels.gameObject.SetActiveRecursively(false);
		for (int i = 0; i < this._zoneIcons.Count; i++)
		{
			// Unlock state is recomputed from Stats each time the zones are shown again.
			this._zoneIcons[i].IsActive = this.GetZoneIsActive(i);
		}
		this.canPush = true;
		ZoneScroller.canScroll = true;
	}

	private void _buttonBack_onUp()
	{
		// From the zone list, Back goes to the main menu; from the level grid, it returns to the
		// zones.
		if (this._panelZones.gameObject.active)
		{
			this.PlaceZones();
			NewMenu.instance.GetMenu();
		}
		else
		{
			this.PlaceZones();
			this.ShowZones();
		}
	}

	private void zoneIcon_onZoneUp(ZoneIcon zoneIcon)
	{
		if (!this.canPush)
		{
			return;
		}
		// Zone index 2 never opens from a tap.
		if (zoneIcon.zoneNumber == 2)
		{
			return;
		}
		Stats.instance.currentZone = zoneIcon.zoneName;
		Stats.instance.currentZoneNumber = zoneIcon.zoneNumber;
		this._zoneLbl.text = this.zoneTxt + (Stats.instance.currentZoneNumber + 1);
		if (zoneIcon.zoneName == "surv")
		{
			Stats.instance.currentLevel = 16;
			if (this._loadingScreenPrefab == null)
			{
				// Without a loading screen prefab, the scene loads directly and unused assets are
				// released. Otherwise the prefab is given the scene name.
				Application.LoadLevelAsync("test");
				Resources.UnloadUnusedAssets();
			}
			else
			{
				LoadingScreen loadingScreen = UnityEngine.Object.Instantiate(this._loadingScreenPrefab).GetComponent<LoadingScreen>();
				loadingScreen.levelName = "test";
			}
		}
		else
		{
			int levelIndex = 0;
			foreach (LevelIcon levelIcon in this._levelIcons)
			{
				// Global level numbers run 16 per zone, so zone 1's fourth icon reads level 19.
				levelIcon.starCount = Stats.instance.GetLevelStarsByNumber(16 * zoneIcon.zoneNumber + levelIndex++);
			}
			// C# % keeps the dividend's sign, hence Abs. At x = -900 the offset is 0 and the grid
			// opens; at x = -895 it is 445 and the tap does nothing.
			float offset = Mathf.Abs(this._panelZones.localPosition.x % ZONE_ICON_OFFSET);
			if (offset >= 0f && offset <= 10f)
			{
				this._panelZones.gameObject.SetActiveRecursively(false);
				this._panelThumbs.gameObject.SetActiveRecursively(false);
				this._panelLevels.gameObject.SetActiveRecursively(true);
				for (int i = 0; i < this._levelIcons.Count; i++)
				{
					this._levelIcons[i].isActive = this.GetLevelIsActive(Stats.instance.currentZoneNumber, i);
				}
				this._panelZones.gameObject.active = false;
				this.ConfigSurvButton();
			}
		}
	}

	private void ConfigSurvButton()
	{
		if (Stats.instance.currentZoneNumber == 0)
		{
			// Zones 0 and 1 get their own frames; other zones keep whatever frames were set last.
			this._survButton._normalFrame = "surv-button";
			this._survButton._pressedFrame = "surv-button-active";
		}
		else if (Stats.instance.currentZoneNumber == 1)
		{
			this._survButton._normalFrame = "surv-button2";
			this._survButton._pressedFrame = "surv-button2-active";
		}
		this._survButton.GetComponent<survButton>().IsActive = (this.GetSurvActive() || Stats.instance.openAllLevels);
		if (this._survButton.GetComponent<survButton>().IsActive)
		{
			this._survButton.gameObject.SetActiveRecursively(true);
			// Stars come from PlayerPrefs key "SurvStar" plus the zone number, defaulting to 0.
			this._survButton.GetComponent<survButton>().starCount = PlayerPrefs.GetInt("SurvStar" + Stats.instance.currentZoneNumber, 0);
			this._survButton.SetCurrentSprite();
		}
	}

	private IEnumerator cor_Scroll()
	{
		Vector2 lastPos = this.GetInputPos();
		while (Input.GetMouseButton(0))
		{
			Vector2 curPos = this.GetInputPos();
			// Moves of 15 units or less are ignored, so a plain tap never counts as a drag.
			if (Vector2.Distance(curPos, lastPos) > 15f)
			{
				ZoneScroller.isScrollZones = true;
				this.canPush = false;
				Vector3 panelPos = this._panelZones.localPosition;
				bool isLeftScroll = (curPos.x - lastPos.x >= 0f) ? false : true;
				panelPos.x += curPos.x - lastPos.x;
				// With three zones, x is clamped to [-1125, 225].
				panelPos.x = Mathf.Clamp(panelPos.x, -this._zoneIcons.Count * ZONE_ICON_OFFSET + 225, 225f);
				this._panelZones.localPosition = panelPos;
				lastPos = curPos;
				// (p+1)*-450+450 equals -450p, so a left drag past the current zone's rest point
				// selects the next zone. A right drag within 50 units past it selects the previous
				// one.
				if (panelPos.x <= (this._currentPanelPos + 1) * -ZONE_ICON_OFFSET + ZONE_ICON_OFFSET && this._currentPanelPos < this._zoneNames.Length - 1 && isLeftScroll)
				{
					this._currentPanelPos++;
				}
				else if (panelPos.x > this._currentPanelPos * -ZONE_ICON_OFFSET - 50 && this._currentPanelPos > 0 && !isLeftScroll)
				{
					this._currentPanelPos--;
				}
			}
			yield return null;
		}
		ZoneScroller.isScrollZones = false;
		this.canPush = true;
		this.SetCurrentScrollThumb();
		// Snaps to -450 times the index over about 0.29 s (t grows 3.5 per second). y and z end at
		// 0.
		Vector2 pos = new Vector2(this._currentPanelPos * -ZONE_ICON_OFFSET, 0f);
		Vector2 startpos = this._panelZones.localPosition;
		float t = 0f;
		while (t < 1f)
		{
			t += Time.deltaTime * 3.5f;
			t = Mathf.Clamp01(t);
			this._panelZones.localPosition = Vector3.Lerp(startpos, pos, t);
			yield return null;
		}
		yield break;
	}

	private Vector2 GetInputPos()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			// On Android the first touch is used, so a touch must be present; both branches drop z
			// from the world point.
			return Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
		}
		return Camera.main.ScreenToWorldPoint(Input.mousePosition);
	}

	private int GetZoneStarCount(int zoneNumber)
	{
		// Sums the zone's 16 StarsForLevel entries; zone 1 uses indices 16 to 31. The last zone
		// reports 0.
		if (zoneNumber != Stats.instance.zoneCount - 1)
		{
			int stars = 0;
			for (int i = 0; i < 16; i++)
			{
				stars += Stats.instance.StarsForLevel[i + zoneNumber * 16];
			}
			return stars;
		}
		return 0;
	}

	private bool GetZoneIsActive(int n)
	{
		// Unless openAllLevels is set, buyZone2 unlocks zones 0 and 1; without it, zones 0 and 2
		// are unlocked.
		return Stats.instance.openAllLevels || (Stats.instance.buyZone2 ? (n == 0 || n == 1) : (n == 0 || n == 2));
	}

	private bool GetLevelIsActive(int zone, int level)
	{
		return Stats.instance.openAllLevels || Stats.instance.GetLevelActive(zone, level);
	}

	private void SetCurrentScrollThumb()
	{
		for (int i = 0; i < this._scrollThumbs.Count; i++)
		{
			this.SetSpriteTexture(this._scrollThumbs[i], (i != this._currentPanelPos) ? "scroll_thumb_empty" : "scroll_thumb_full");
		}
	}

	private void SetSpriteTexture(exSprite sprite, string texture)
	{
		// The first atlas containing the name wins; if none has it, the sprite is left unchanged.
		foreach (exAtlas atlas in this._atlases)
		{
			int index = atlas.GetIndexByName(texture);
			if (index != -1)
			{
				sprite.SetSprite(atlas, index);
				break;
			}
		}
	}
}
