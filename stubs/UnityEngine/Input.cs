// Stand-in for UnityEngine.Input: keys, mouse and touches come from the host, a frame at a time.
// GetKeyDown/Up and GetMouseButtonDown/Up hold only in the frame of the change; on a mobile
// platform the pointer is also touch 0. OnMouseDown/Up/UpAsButton/Exit go to the object under it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// This stub holds only these keys, numbered in order from 0. In Unity, KeyCode values follow
    /// character codes (Backspace is 8, Space is 32, A is 97), so a cast between a key and an int
    /// gives different numbers here.
    /// </summary>
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Mouse0, Mouse1
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();
        static readonly List<KeyValuePair<KeyCode, bool>> _pendingKeys = new List<KeyValuePair<KeyCode, bool>>();
        static readonly Queue<Pointer> _pendingPointer = new Queue<Pointer>();
        static bool _mouseHeld, _mouseDown, _mouseUp;
        static Vector3 _mousePosition, _lastPosition;
        static GameObject _forced, _pressed;
        static bool _forcing;

        class Pointer
        {
            public bool held;
            public Vector3 position;
            public bool forcing;
            public GameObject target;
        }

        public static Vector3 acceleration;

        // ---- host-facing ----

        public static void Reset()
        {
            _held.Clear(); _down.Clear(); _up.Clear(); _pendingKeys.Clear(); _pendingPointer.Clear();
            _mouseHeld = _mouseDown = _mouseUp = false;
            _mousePosition = _lastPosition = Vector3.zero;
            _forced = _pressed = null;
            _forcing = false;
            acceleration = Vector3.zero;
        }

        public static KeyCode ParseKey(string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
            }
            KeyCode k;
            if (Enum.TryParse(name, true, out k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        // A key held or released from the next frame on.
        public static void SetKey(KeyCode key, bool held) { _pendingKeys.Add(new KeyValuePair<KeyCode, bool>(key, held)); }

        // The pointer's state for one coming frame (queued): held or not, where, and, when forcing,
        // the object it is on (null: nothing) instead of the one found under it.
        public static void QueuePointer(bool held, Vector3 position, bool forcing, GameObject target)
        {
            _pendingPointer.Enqueue(new Pointer { held = held, position = position, forcing = forcing, target = target });
        }

        internal static void BeginFrame()
        {
            foreach (KeyValuePair<KeyCode, bool> k in _pendingKeys)
            {
                if (k.Value && _held.Add(k.Key)) _down.Add(k.Key);
                if (!k.Value && _held.Remove(k.Key)) _up.Add(k.Key);
            }
            _pendingKeys.Clear();
            _lastPosition = _mousePosition;
            if (_pendingPointer.Count == 0) return;
            Pointer p = _pendingPointer.Dequeue();
            _mousePosition = p.position;
            _forcing = p.forcing;
            _forced = p.target;
            if (p.held && !_mouseHeld)
            {
                _mouseHeld = _mouseDown = true;
                _lastPosition = _mousePosition;
                _pressed = UnderPointer();
                SendMouse(_pressed, "OnMouseDown");
            }
            else if (!p.held && _mouseHeld)
            {
                _mouseHeld = false;
                _mouseUp = true;
                GameObject pressed = _pressed;
                _pressed = null;
                if (pressed == UnderPointer())
                {
                    SendMouse(pressed, "OnMouseUp");
                    SendMouse(pressed, "OnMouseUpAsButton");
                }
                else
                {
                    SendMouse(pressed, "OnMouseExit");
                    SendMouse(pressed, "OnMouseUp");
                }
            }
        }

        internal static void EndFrame()
        {
            _down.Clear();
            _up.Clear();
            _mouseDown = _mouseUp = false;
            if (!_mouseHeld) _forcing = false;
        }

        static void SendMouse(GameObject go, string message)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (MonoBehaviour mb in go._components.OfType<MonoBehaviour>().ToList()) World.Call(mb, message);
        }

        // The object under the pointer: the clicked one, or the first whose collider's box holds the point.
        internal static GameObject UnderPointer()
        {
            if (_forcing) return _forced != null && _forced.activeInHierarchy ? _forced : null;
            Camera cam = Camera.main;
            if (cam == null) return null;
            Vector3 world = cam.ScreenToWorldPoint(_mousePosition);
            foreach (GameObject go in World.Live().Reverse())
            {
                if (!go.activeInHierarchy) continue;
                BoxCollider box = go.GetComponent<BoxCollider>();
                if (box == null || !box.enabled) continue;
                Vector3 s = Vector3.Scale(box.size, go.transform.lossyScale);
                Vector3 c = go.transform.position + box.center;
                if (Math.Abs(world.x - c.x) <= Math.Abs(s.x) / 2f && Math.Abs(world.y - c.y) <= Math.Abs(s.y) / 2f) return go;
            }
            return null;
        }

        // ---- Unity's API ----

        public static bool GetKey(KeyCode key) { return _held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }
        public static bool GetKey(string name) { return GetKey(ParseKey(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(ParseKey(name)); }
        public static bool anyKey { get { return _held.Count > 0 || _mouseHeld; } }

        public static float GetAxis(string axis)
        {
            // Jumps straight to -1, 0 or 1 and reads the arrow keys only. Unity's default
            // Horizontal and Vertical axes ramp toward the target over time and also read A/D and
            // W/S.
            if (axis == "Horizontal") return (GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) ? 1f : 0f);
            if (axis == "Vertical") return (GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) ? 1f : 0f);
            throw new ArgumentException("Input Axis " + axis + " is not setup.");
        }

        /// <summary>
        /// Only button 0 exists here, so any other button always gives false. Unity also reports
        /// the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && _mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && _mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && _mouseUp; }
        public static Vector3 mousePosition { get { return _mousePosition; } }

        static bool Mobile
        {
            get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; }
        }

        public static int touchCount { get { return Mobile && (_mouseHeld || _mouseUp) ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            if (index >= touchCount) throw new ArgumentException("Index out of bounds.");
            Touch t = new Touch { position = _mousePosition, deltaPosition = _mousePosition - _lastPosition, deltaTime = Time.deltaTime };
            t.phase = _mouseDown ? TouchPhase.Began : _mouseUp ? TouchPhase.Ended : _mousePosition != _lastPosition ? TouchPhase.Moved : TouchPhase.Stationary;
            return t;
        }

        public static Touch[] touches
        {
            get { return touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) }; }
        }
    }
}
