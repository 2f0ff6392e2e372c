// Stand-ins for UnityEngine's built-in components and assets: Camera (a plain orthographic
// mapping, 1 unit a pixel), Renderer, Collider, Physics.Raycast (the object under the pointer),
// Animation and its placeholder clips (a name, a length, events), AnimationCurve, AudioSource
// (prints the clip's name: no speaker) and ParticleSystem (counts what it emits).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// Half the screen height, so one world unit is one pixel; Unity's default orthographic
        /// size is 5.
        /// </summary>
        public float orthographicSize = Screen.height / 2f;

        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go != null ? go.GetComponent<Camera>() : null;
            }
        }

        float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        /// <summary>
        /// Only the camera's position counts: rotation is ignored and z is a plain difference,
        /// unlike Unity, which uses the camera's orientation and projection.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z)); }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 s = WorldToScreenPoint(p);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }

        /// <summary>
        /// The ray has an origin only and no direction, unlike Unity's Ray.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p)); }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer { }

    public class Mesh : Object { }

    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    public static class LayerMask
    {
        static readonly List<string> _names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "GUI" };

        public static int NameToLayer(string layerName) { return _names.IndexOf(layerName); }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
    }

    public struct Ray
    {
        public Vector3 origin;

        public Ray(Vector3 origin) { this.origin = origin; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        // No geometry: a ray hits the enabled collider of the object under the pointer.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity); }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            GameObject go = Input.UnderPointer();
            Collider c = go != null ? go.GetComponent<Collider>() : null;
            if (c == null || !c.enabled) return false;
            hitInfo.collider = c;
            // The distance is ignored and the hit point is the ray's origin, unlike Unity, which
            // gives the first collider along the ray within that distance and the point on its
            // surface.
            hitInfo.point = ray.origin;
            return true;
        }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    // A placeholder clip: a name, a length and the events it sends.
    public class AnimationClip : Object
    {
        public float length = 0.5f;
        public bool loop;
        public List<AnimationEvent> events = new List<AnimationEvent>();

        public void AddEvent(AnimationEvent e) { events.Add(e); }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public List<AnimationClip> clips = new List<AnimationClip>();
        public bool playAutomatically = true;
        AnimationClip _playing;
        float _time;

        public bool isPlaying { get { return _playing != null; } }
        public bool IsPlaying(string name) { return _playing != null && _playing.name == name; }

        public bool Play() { return clip != null && Play(clip.name); }

        public bool Play(string name)
        {
            AnimationClip c = clips.FirstOrDefault(x => x.name == name) ?? (clip != null && clip.name == name ? clip : null);
            if (c == null)
            {
                Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
                return false;
            }
            _playing = c;
            _time = 0f;
            return true;
        }

        public void Stop() { _playing = null; }

        public void Stop(string name)
        {
            if (IsPlaying(name)) _playing = null;
        }

        internal override void EngineEnable()
        {
            if (playAutomatically && clip != null) Play();
        }

        internal override void EngineUpdate()
        {
            if (_playing == null) return;
            AnimationClip c = _playing;
            float from = _time;
            _time += Time.deltaTime;
            foreach (AnimationEvent e in c.events.ToList())
                if (e.time >= from && (e.time < _time || _time >= c.length && e.time <= c.length) && _playing == c && !_destroyed)
                    gameObject.SendMessage(e.functionName, null, SendMessageOptions.RequireReceiver);
            if (_playing == c && _time >= c.length)
            {
                if (c.loop) _time -= c.length;
                else _playing = null;
            }
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    // A curve of keys joined by straight lines.
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        /// <summary>
        /// Unity's curves use each key's tangents between keys, so in-between values differ from
        /// this one's.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
                }
            return keys[keys.Length - 1].value;
        }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        public bool loop;

        public void Play()
        {
            // Only prints the clip's name, and loop is not read, whereas Unity plays the clip and
            // repeats it when loop is set.
            if (clip != null && !mute && volume > 0f) Console.WriteLine("[sound] " + clip.name);
        }

        public void Stop() { }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public float emissionRate = 10f;
        public float startLifetime = 1f;
        public float duration = 1f;
        public bool loop;
        public bool playOnAwake = true;
        bool _playing;
        float _playTime, _toEmit;
        readonly List<float> _deaths = new List<float>();

        public bool isPlaying { get { return _playing; } }


        public void Play()
        {
            _playing = true;
            _playTime = 0f;
        }

        public void Stop() { _playing = false; }

        public void Emit(int count)
        {
            for (int i = 0; i < count; i++) _deaths.Add(Time.time + startLifetime);
        }

        public bool IsAlive() { return _deaths.Count > 0 || _playing; }

        internal override void EngineEnable()
        {
            if (playOnAwake) Play();
        }

        internal override void EngineUpdate()
        {
            _deaths.RemoveAll(t => t <= Time.time);
            if (!_playing) return;
            _playTime += Time.deltaTime;
            if (enableEmission)
            {
                _toEmit += emissionRate * Time.deltaTime;
                Emit((int)_toEmit);
                _toEmit -= (int)_toEmit;
            }
            if (!loop && _playTime >= duration) _playing = false;
        }
    }
}
