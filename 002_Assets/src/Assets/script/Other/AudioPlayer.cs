/*
 * Lazily creates one persistent audio player from the "audioPlayer" resource and plays named or
 * categorised clips through two sound sources and a music source. Awake restores the mute settings
 * from PlayerPrefs ("sound_on" and "music_on", where 1 means on) and indexes the clip arrays by
 * clip name. OnApplicationQuit writes the settings back. Mute and the volume-based on/off flags
 * are independent controls.
 */
using UnityEngine;

public class AudioPlayer : MonoBehaviour
{
	public bool MusicMute
	{
		get { return _musicSource.mute; }
		set { _musicSource.mute = value; }
	}

	public bool SoundMute
	{
		// Reports muted only when both sound sources are muted.
		get { return (_soundSource.mute && _sound2Source.mute); }
		set
		{
			_soundSource.mute = value;
			_sound2Source.mute = value;
		}
	}

	public bool musicOn
	{
		// Volume must be exactly 1 to read as on; any other volume reads as off.
		get { return _musicSource.volume == 1; }
		set
		{
			_musicSource.volume = value ? 1 : 0;
		}
	}
	
	public bool soundOn
	{
		get { return _soundSource.volume == 1; }
		set
		{
			_soundSource.volume = value ? 1 : 0;
		}
	}
	
	public bool sound2On
	{
		get { return _sound2Source.volume == 1; }
		set
		{
			_sound2Source.volume = value ? 1 : 0;
		}
	}
	
	private static AudioPlayer _audioPlayer;
	
	public static AudioPlayer instance
	{
		get
		{
			if (_audioPlayer == null)
			{
				GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("audioPlayer"));
				_audioPlayer = go.GetComponent<AudioPlayer>();
			}
			
			return _audioPlayer;
		}
	}
	
	[SerializeField] AudioClip[] _audioClips;
	[SerializeField] AudioClip[] _audioClips2;
	[SerializeField] AudioClip[] _musicClips;
	
	[SerializeField] AudioClip[] _soundsBadFood;
	[SerializeField] AudioClip[] _soundsGoodFood;
	[SerializeField] AudioClip[] _soundsGoodTask;
	[SerializeField] AudioClip[] _soundsCombo;
	
	[SerializeField] AudioSource _soundSource;
	[SerializeField] AudioSource _sound2Source;
	[SerializeField] AudioSource _musicSource;
	
	private System.Collections.Generic.Dictionary<string, AudioClip> _clipMap = new System.Collections.Generic.Dictionary<string, AudioClip>();
	private System.Collections.Generic.Dictionary<string, AudioClip> _clipMap2 = new System.Collections.Generic.Dictionary<string, AudioClip>();
	private System.Collections.Generic.Dictionary<string, AudioClip> _musicMap = new System.Collections.Generic.Dictionary<string, AudioClip>();

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		
		if (PlayerPrefs.HasKey("sound_on"))
		{
			SoundMute = PlayerPrefs.GetInt("sound_on") != 1;
		}
		
		if (PlayerPrefs.HasKey("music_on"))
		{
			MusicMute = PlayerPrefs.GetInt("music_on") != 1;
		}
		
		foreach (AudioClip clip in _audioClips)
		{
			// Keys are clip names, so two clips with the same name make Dictionary.Add throw.
			_clipMap.Add(clip.name, clip);
		}
		
		foreach (AudioClip clip in _audioClips2)
		{
			_clipMap2.Add(clip.name, clip);
		}
		
		foreach (AudioClip clip in _musicClips)
		{
			_musicMap.Add(clip.name, clip);
		}
		
		// Only the first array is released after indexing, and its map still holds the clips.
		_audioClips = null;
	}
	
	public void PlayMusic(string key)
	{
		AudioClip clip;
		_musicMap.TryGetValue(key, out clip);
		if (clip != null)
		{
			_musicSource.clip = clip;
			_musicSource.Play();
		}
	}

	public void PlaySound(string key)
	{
		AudioClip clip = null;
		// The first map plays on the first sound source; a miss falls back to the second map and
		// source, and an unknown key plays nothing.
		_clipMap.TryGetValue(key, out clip);
		if (clip != null)
		{
			_soundSource.clip = clip;
			_soundSource.Play();
		}
		else
		{
			_clipMap2.TryGetValue(key, out clip);
			if (clip != null)
			{
				_sound2Source.clip = clip;
				_sound2Source.Play();
			}
		}
	}
	
	public void PlaySound(Sound sound)
	{
		AudioClip clip = null;
		
		switch (sound)
		{
			case Sound.BAD_FOOD:
				if (_soundsBadFood.Length > 0)
				{
					// Random.Range with ints excludes the upper bound, so every index of the array
					// can be picked; an empty array leaves clip null and nothing plays.
					clip = _soundsBadFood[Random.Range(0, _soundsBadFood.Length)];
				}
			break;
				
			case Sound.GOOD_FOOD:
				if (_soundsGoodFood.Length > 0)
				{
					clip = _soundsGoodFood[Random.Range(0, _soundsGoodFood.Length)];
				}
			break;
				
			case Sound.GOOD_TASK:
				if (_soundsGoodTask.Length > 0)
				{
					clip = _soundsGoodTask[Random.Range(0, _soundsGoodTask.Length)];
				}
			break;
				
			case Sound.TAP:
				// Named sounds play through the string overload and leave clip null, so the shared
				// play step below does nothing for them.
				PlaySound("tap");
			break;
			
			case Sound.COMBO:
				if (_soundsCombo.Length > 0)
				{
					clip = _soundsCombo[Random.Range(0, _soundsCombo.Length)];
				}
				break;
				
			case Sound.PUK:
				PlaySound("puk");
			break;
				
			case Sound.GRAND_PUK:
				PlaySound("grandpook");
			break;
				
			case Sound.BOMB:
				PlaySound("bomb");
			break;
		}
		
		if (clip != null)
		{
			_soundSource.clip = clip;
			_soundSource.Play();
		}
	}
	
	void OnApplicationQuit()
	{
		// Saved as 1 when unmuted, which matches what Awake reads.
		PlayerPrefs.SetInt("sound_on", SoundMute ? 0 : 1);
		PlayerPrefs.SetInt("music_on", MusicMute ? 0 : 1);
		PlayerPrefs.Save();
	}
}
