// Stand-in for the ex2D plug-in's exSpriteAnimation: plays blank clips for their length in scaled game time and sends their events.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(exSprite))]
public class exSpriteAnimation : MonoBehaviour
{
    public exSpriteAnimClip defaultAnimation;
    public List<exSpriteAnimClip> animations = new List<exSpriteAnimClip>();

    private exSpriteAnimClip _current;
    private bool _playing;
    private float _time;
    private int _nextEvent;
    // Counts plays, stops and set frames: an event's handler that changes the clip ends the pass.
    private int _changes;
    private bool _defaultKept;
    private exAtlas _defaultAtlas;
    private int _defaultIndex = -1;

    // Host-facing: the clip last played or set.
    public string currentClipName
    {
        get { return _current == null ? null : _current.name; }
    }

    private void Awake()
    {
        KeepDefaultSprite();
    }

    private void Update()
    {
        if (_playing)
        {
            Advance(Time.deltaTime);
        }
    }

    public exSpriteAnimClip GetAnimation(string name)
    {
        return animations.Find(c => c != null && c.name == name);
    }

    public void Play(string name)
    {
        exSpriteAnimClip clip = GetAnimation(name);
        if (clip == null)
        {
            Debug.LogWarning("exSpriteAnimation on " + gameObject.name + " has no clip " + name);
            return;
        }
        Play(clip);
    }

    // The default clip, or the first one when none is set.
    public void PlayDefault()
    {
        exSpriteAnimClip clip = defaultAnimation;
        if (clip == null && animations.Count > 0)
        {
            clip = animations[0];
        }
        if (clip == null)
        {
            Debug.LogWarning("exSpriteAnimation on " + gameObject.name + " has no default clip");
            return;
        }
        Play(clip);
    }

    public void Stop()
    {
        _changes++;
        _playing = false;
    }

    // An empty name asks whether any clip is playing.
    public bool IsPlaying(string name = "")
    {
        if (!_playing)
        {
            return false;
        }
        return string.IsNullOrEmpty(name) || _current.name == name;
    }

    // Shows one frame of a clip: the playing stops there.
    public void SetFrame(string name, int frame)
    {
        exSpriteAnimClip clip = GetAnimation(name);
        if (clip == null)
        {
            Debug.LogWarning("exSpriteAnimation on " + gameObject.name + " has no clip " + name);
            return;
        }
        // frame is never read and the sprite keeps its frame, whereas ex2D's SetFrame shows that
        // frame of the clip.
        KeepDefaultSprite();
        _changes++;
        _current = clip;
        _playing = false;
    }

    // Puts back the frame the sprite had when the animation woke.
    public void SetDefaultSprite()
    {
        KeepDefaultSprite();
        exSprite sprite = GetComponent<exSprite>();
        if (sprite != null)
        {
            sprite.SetSprite(_defaultAtlas, _defaultIndex);
        }
    }

    private void Play(exSpriteAnimClip clip)
    {
        KeepDefaultSprite();
        _changes++;
        _current = clip;
        _time = 0f;
        _nextEvent = 0;
        _playing = true;
    }

    private void KeepDefaultSprite()
    {
        if (_defaultKept)
        {
            return;
        }
        exSprite sprite = GetComponent<exSprite>();
        if (sprite != null)
        {
            _defaultAtlas = sprite.atlas;
            _defaultIndex = sprite.index;
            _defaultKept = true;
        }
    }

    // Moves the clip on by dt, sending the events it passes; an event's handler may play, stop or set another clip.
    private void Advance(float dt)
    {
        exSpriteAnimClip clip = _current;
        int changes = _changes;
        _time += dt;
        while (true)
        {
            float end = Mathf.Min(_time, clip.length);
            while (_nextEvent < clip.events.Count && clip.events[_nextEvent].time <= end)
            {
                string method = clip.events[_nextEvent].methodName;
                _nextEvent++;
                gameObject.SendMessage(method);
                if (_changes != changes)
                {
                    return;
                }
            }
            if (_time < clip.length)
            {
                return;
            }
            if (!clip.loop || clip.length <= 0f)
            {
                _playing = false;
                return;
            }
            _time -= clip.length;
            _nextEvent = 0;
        }
    }
}
