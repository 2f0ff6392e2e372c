/*
 * Runs the hatching intro as a coroutine. It waits for the static canBreak flag to be set
 * elsewhere and for a first click. It then cracks the egg over five taps, reveals the parts and
 * the character, plays the animations and fades the "feed me" sprite. Finally it destroys itself
 * and raises onStartingLevel.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class EggBreaker : MonoBehaviour
{
    void Awake()
    {
        this.gameObject.SetActive(false);
		this.gameObject.SetActive(true);
        _talk.gameObject.SetActive(true);
		// The flag is reset on each Awake, so tapping does nothing until other code sets it true
		// again.
		EggBreaker.canBreak = false;
    }
	IEnumerator  Start()
    {		
		int nTaps = 0;

        while (!canBreak)
        {
            yield return null;
        }

		while (!Input.GetMouseButtonDown(0))
		{
			yield return null;
		}


        _eggFrames.gameObject.SetActive(true);
        AudioPlayer.instance.PlaySound("egg_break");
		nTaps = 1;
		// Waiting one frame stops the click that began cracking from also counting in the loop
		// below, where GetMouseButtonDown would still be true.
		yield return null;
		while (nTaps < 5)
		{
			if (Input.GetMouseButtonDown (0))
			{
                AudioPlayer.instance.PlaySound("egg_break");
				_eggAnim.Play("egg_shake");
                // nTaps is read before it is incremented, so the second to fifth taps show frames
                // 1 to 4.
                _eggFrames.SetFrame("egg", nTaps++);
			}
			yield return null;
		}

        _eggFrames.gameObject.SetActive(false);

        foreach (var item in _eggParts)
        {
            item.active = true;
        }

        _eggAnim.Play();
        _egg.GetComponent<Renderer>().enabled  = false;
        _cheburek.SetActive(true);

        while(_eggAnim.isPlaying)
        {
            yield return null;
        }

        _charTalk.Play("char_talk");

        while(_charTalk.IsPlaying(string.Empty))
        {
            yield return null;
        }

        float t = 0;
        float duration = 0.5f;
        float currentTime = 0f;

        float from = 1.0f;
        float to = 0f;

        // Alpha falls from 1 to 0 over 0.5 seconds, and the loop stops once the elapsed time
        // passes the duration.
        while (t <= 1f)
        {
            Color c = _feedMe.color;
            c.a = Mathf.Lerp(from, to, t);
            _feedMe.color = c;
            currentTime += Time.deltaTime;
            t = currentTime / duration;
            yield return null;
        }

        _egg.gameObject.SetActive(false);

		// Destroy takes effect at the end of the frame, so the event below is still raised.
		Destroy(this.gameObject);

		onStartingLevel();
    }
    
	public event Action onStartingLevel;

	[SerializeField]
	private exSpriteAnimation _charTalk;
    [SerializeField]    
    private GameObject _cheburek;
    [SerializeField]
    private GameObject _egg;
    [SerializeField]
    private Animation _eggAnim;
    [SerializeField]
    private exAtlas _eggAtlas;
    [SerializeField]
    private exSpriteAnimation _eggFrames;
    [SerializeField]
    private GameObject[] _eggParts;
    [SerializeField]
    private exSprite _feedMe;
    [SerializeField]
    private exSprite _talk;

    [SerializeField]
    private PopupCore task;

    public static bool canBreak = false;

    void SetSpriteTexture(exSprite sprite, string texture)
    {
        int index = _eggAtlas.GetIndexByName(texture);

        if (index != -1)
        {
            if (sprite != null)
                sprite.SetSprite(_eggAtlas, index);
        }
    }
}
