/*
 * Shows a survival-only mm:ss readout. It destroys itself outside the "surv" zone; otherwise it
 * formats GameController._currentTime every physics step and caches the result statically for
 * GetLastTime and GetLastTimeInt.
 */
using UnityEngine;

public class Timer : MonoBehaviour {

	static string currTime;
	static int currTimeInt;

	public exSpriteFont ff;

	float time;
	
	void Start()
	{
		if(Stats.instance.currentZone != "surv")
			Destroy(gameObject);
	}
	
	void FixedUpdate()
	{
		// For example, 125.6 s rounds to 126, which formats as "02:06".
		currTimeInt = Mathf.RoundToInt(GameController._currentTime);
		int minutes = currTimeInt / 60;
		int seconds = currTimeInt % 60;
		
		currTime = string.Format("{0:00}:{1:00}", minutes, seconds);
		ff.text = currTime;
	}
	
	internal static string GetLastTime()
	{
		return currTime;
	}
	
	internal static int GetLastTimeInt()
	{
		return currTimeInt;
	}
}
