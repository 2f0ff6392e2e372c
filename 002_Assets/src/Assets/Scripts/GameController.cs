/*
 * Runs the in-game HUD by subscribing to Game events in Awake and turning them into score text, an
 * animated progress bar, combo effects, a clock arrow and popups. Level start resets the shared
 * static _currentTime and starts cor_Timer, which advances it each frame. Level finish stops the
 * timer, resets the clock and shows either the finish popup or the target popup. The pause button
 * is turned off while the pause or finish popup is up and turned back on from their onHided
 * events. In survival mode the round time is made huge and the clock renderers are hidden.
 */
using UnityEngine;
using System.Collections;

public class GameController : MonoBehaviour
{
	[SerializeField] private exAtlas _atlas;
	[SerializeField] private ButtonCore _buttonPause;
	[SerializeField] private Animation _clock;
	[SerializeField] private Transform _clockArrow;
	
	[SerializeField] private GameObject _comboGroup;
	[SerializeField] private ParticleSystem _comboStarsEmitter;
	[SerializeField] private exSpriteFont _counterCombo;
	
	[SerializeField] private Game _game;
	[SerializeField] private exSprite _labelCombo;
	[SerializeField] private exSpriteFont _labelScore;
	[SerializeField] private PopupCore _popupFinishLevel;
	[SerializeField] private PopupCore _popupPause;
	[SerializeField] private PopupCore _popupTarget;
	[SerializeField] private exSprite _progressBar;
	[SerializeField] private exSoftClip _progressClipper;

    [SerializeField] GameObject proVerPrefab;

    [SerializeField] GameObject zoneFinishedPrefab;

	[SerializeField] private ParticleSystem _starSpawn;
	[SerializeField] private bool _isSurvival = true;
	
	/// <summary>
	/// Elapsed seconds of the running round, advanced only by cor_Timer and read by Timer for its
	/// mm:ss display; reset in Awake and on every level start.
	/// </summary>
	[SerializeField] public static float _currentTime = 0f;
	/// <summary>
	/// Set in Awake; Tip reaches the controller through it to toggle the pause button.
	/// </summary>
	public static GameController instance { get; private set; }
	
	void Awake()
	{
	    instance = this;
		_currentTime = 0;
		
		if(Stats.instance.currentZone == "surv")
		{
			_isSurvival = true;
		}
		
		Debug.LogWarning(_popupPause);
		_popupPause.GetComponent<PopupPause>().AchievmentForm();
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	    
		_game.onScoreChanging += OnScoreChanging;
        _game.onScoreLabelChanging += GameOnScoreLabelChanging;
		_game.onCombo += OnCombo;
		_game.onStartingLevel += OnStartingLevel;
		_game.onFinishedLevel += OnFinishedLevel;
		_buttonPause.onUp += OnPauseButton;
	    _popupFinishLevel.onHided += PopupFinishLevelOnHided;
	    _popupPause.onHided += PopupPauseOnHided;
	    _popupFinishLevel.onShowed += PopupFinishLevelOnShowed;
		_buttonPause.enabled = true;
		
		if(_isSurvival)
		{
			// With a round this long cor_Timer's t barely moves, so the arrow stays still and no
			// alarm fires in practice; the first half alone would last about five million seconds.
			_game.ROUND_TIME = 9999999f;
			_clock.GetComponent<Renderer>().enabled = false;
			_clockArrow.GetComponent<Renderer>().enabled = false;
		}
	}

    void GameOnScoreLabelChanging(int score)
    {
        _labelScore.text = score.ToString();
    }

	
	/// <summary>
	/// Runs once the finish popup has fully slid in, so the level is cleaned up behind it.
	/// </summary>
	void PopupFinishLevelOnShowed (PopupCore obj)
	{
        _game.PlaceChebureckBack();
	    _game.DestroyTasks();
	}
	
	void OnEnable()
	{
		// The event is static, so the handler is removed in OnDisable, which keeps it from calling
		// a disabled or destroyed controller.
		PopupFinishLevel.zoneFinishedEvent += onZoneFinishedEventHandler;
	}
	
	void OnDisable()
	{
		PopupFinishLevel.zoneFinishedEvent -= onZoneFinishedEventHandler;
	}
	
	void onZoneFinishedEventHandler()
	{
		Debug.Log("first zone was finished");
		Instantiate(zoneFinishedPrefab, new Vector3(-8.0f, 10.0f, -400.0f), Quaternion.identity);
	}
	
	void PopupFinishLevelOnHided (PopupCore obj)
	{
        _buttonPause.enabled = true;
	}

    void PopupPauseOnHided(PopupCore obj)
    {
        _buttonPause.enabled = true;
    }
	
	/// <summary>
	/// Restarted by name from OnCombo, so each new combo restarts this two-second timeline: a burst
	/// of 5 stars, the emitter off after 1 s, the group hidden after another 1 s.
	/// </summary>
	private IEnumerator cor_ShowCombo()
	{
		_labelCombo.color = Color.white;

		if(!_comboGroup.gameObject.activeSelf) _comboGroup.gameObject.SetActive(true);
		
		_counterCombo.text = "X" + _game.combo;
		_starSpawn.enableEmission = _comboStarsEmitter.enableEmission = true;
		_starSpawn.Emit(5);
		_starSpawn.enableEmission  = false;
		
		yield return new WaitForSeconds(1f);
		
		_comboStarsEmitter.enableEmission = false;

		yield return new WaitForSeconds(1f);
		
		_comboGroup.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Fades the alpha of every exSprite under the combo group from 1 to 0 over 0.5 s, then hides
	/// the group. At 0.1 s per frame, t runs 0, 0.2, …, 1.0.
	/// </summary>
	private IEnumerator cor_StopCombo()
	{
		float t = 0f;
		float currentTime = 0f;
		float duration = 0.5f;
		float from = 1f;
		float to = 0f;
		
		exSprite[] sprites = _comboGroup.GetComponentsInChildren<exSprite>();
		
		while(t <= 1f)
		{
			foreach(exSprite s in sprites)
			{
				Color c = s.color;
				c.a = Mathf.Lerp(from, to, t);
				s.color = c;
			}
			currentTime += Time.deltaTime;
			t = currentTime / duration;
			yield return null;
		}
		
		_comboGroup.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// parametrs[0] is the score and parametrs[1] the boxed float bar change. A negative change
	/// shows the bad texture, the change is added to Game.CurrentBar, and the clipper width is
	/// eased over 0.2 s. For example, CurrentBar 50 with MAX_SCORE 200 gives a width of 82.5 of
	/// 330.
	/// </summary>
	private IEnumerator cor_UpdateStatusBar(params object[] parametrs)
	{
		SetStatusBarTexture((float)parametrs[1] < 0f ? "progress_bar_bad" : "progress_bar_good");
		

		Game.CurrentBar += (float)parametrs[1];

		float t = 0f;
		float duration = 0.2f;
		float currentTime = 0f;
		
		float from = _progressClipper.width;
		// Mathf.Lerp clamps its t, so the width stays within 0–330 even if CurrentBar leaves
		// 0–MAX_SCORE.
		float to = Mathf.Lerp(0f, 330f, Game.CurrentBar / Game.MAX_SCORE);
		
		while(t <= 1f)
		{
			_progressClipper.width = Mathf.Lerp(from, to, t);
			currentTime += Time.deltaTime;
			t = currentTime / duration;
			
			yield return null;
		}
		
		// The loop exits with t past 1 without applying it, so the exact target is set here.
		_progressClipper.width = to;
		SetStatusBarTexture("progress_bar");
	}
	
	/// <summary>
	/// Moves the arrow in two halves of ROUND_TIME. With 60 s, the first phase turns it from 0° to
	/// 180° and ends at 30 s; the second eases toward 1° and ends at 60 s.
	/// </summary>
	private IEnumerator cor_Timer()
	{
		Quaternion from = Quaternion.Euler(new Vector3(0, 0, 0));
		Quaternion to = Quaternion.Euler(new Vector3(0, 0, 180));
		float duration = _game.ROUND_TIME;
		float t = 0f;
		
		while(t <= 1f)
		{

			_clockArrow.localRotation = Quaternion.Slerp(from, to, t);
			
			_currentTime += Time.deltaTime;
		    // _currentTime is not reset here; OnStartingLevel zeroes it just before starting this
		    // coroutine.
		    t = 2f * _currentTime / duration;
            yield return null;
		}
		
		t = 0f;
		from = _clockArrow.localRotation;
		to = Quaternion.Euler(new Vector3(0, 0, 1));
		
		bool alarmStarted = false;
		
		while (t <= 1f)
		{

			_clockArrow.localRotation = Quaternion.Slerp(from, to, t);

			_currentTime += Time.deltaTime;
			// Offset by 1 so the second phase starts at t = 0 exactly when the first ended, at
			// half the duration.
			t = 2f * _currentTime / duration - 1f;
			
			// Fires once when 3 s or less remain, at 57 s of a 60 s round.
			if(duration - _currentTime <= 3 && !alarmStarted)
			{
				alarmStarted = true;
				AudioPlayer.instance.sound2On = true;
			}
				
			
			yield return null;
		}
		
		AudioPlayer.instance.sound2On = false;
		ResetClock();
	}
	/// <summary>
	/// Loops until stopped, playing BUDILNIK about once per second plus one frame.
	/// </summary>
	private IEnumerator cor_Budilnik()
	{
		while(true)
		{	
			AudioPlayer.instance.PlaySound("BUDILNIK");
			
			yield return new WaitForSeconds(1f);
			
			yield return null;
		}
	}
	
	private void ResetClock()
	{
		_clock.Stop("clock_ring");
		_clockArrow.localRotation = Quaternion.Euler(new Vector3(0, 0, 1));
		_clock.transform.localScale = Vector3.one;
		_clock.transform.localRotation = Quaternion.Euler(0, 0, 0);
	}
	
	/// <summary>
	/// An unknown name returns -1 and leaves the current sprite unchanged.
	/// </summary>
	private void SetStatusBarTexture(string texture)
	{
		int index = _atlas.GetIndexByName(texture);
		
		if(index != -1){
			_progressBar.SetSprite(_atlas, index);
		}
		
	}
	
	public void SetPauseEnabled(bool state)
	{
		_buttonPause.enabled = state;
	    
	}
	
	
	
	
	// events
	private void OnPauseButton()
	{
		// Blocks a second press while the pause popup is up; PopupPauseOnHided turns the button
		// back on.
		_buttonPause.enabled = false;
		_popupPause.Show();
	}
	
	private void OnStartingLevel()
	{
		_currentTime = 0f;
		StartCoroutine("cor_Timer");
	}
	
	private void OnFinishedLevel(bool restart)
	{
		AudioPlayer.instance.sound2On = false;
		// Stops by name, which matches the named start in OnStartingLevel.
		StopCoroutine("cor_Timer");
		ResetClock();
        
        _comboGroup.SetActiveRecursively(false);
		
		// restart decides whether the finish popup or the target popup is shown.
		if(!restart)
		{
			_buttonPause.enabled = false;
			_popupFinishLevel.Show();
		}
		else {
			_popupTarget.Show();
		}
	}
	
	private void OnCombo(int combo)
	{
		// A combo of 1 fades the group out instead of showing a counter.
		if(combo == 1)
		{
			StartCoroutine(cor_StopCombo());
			return;
		}
		
		StopCoroutine("cor_ShowCombo");
		StartCoroutine("cor_ShowCombo");
	
	}
	
	private void OnScoreChanging(int score, float items)
	{
		_labelScore.text = score.ToString();
		
		// Stops any running bar animation so two cannot fight over the clipper width; the new one
		// starts from the current width.
		StopCoroutine("cor_UpdateStatusBar");
		StartCoroutine("cor_UpdateStatusBar", new object[]{score, items});
	}

}
