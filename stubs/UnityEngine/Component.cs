// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: messages are found by name
// (World.Call); coroutines run in World's frames.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;
        internal bool _engineEnabled;

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject.transform; } }

        public override string name
        {
            get { return _gameObject.name; }
            set { _gameObject.name = value; }
        }

        public string tag
        {
            get { return _gameObject.tag; }
            set { _gameObject.tag = value; }
        }

        public T GetComponent<T>() where T : class { return _gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
        public T GetComponentInChildren<T>() where T : class { return _gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : class { return _gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName) { _gameObject.SendMessage(methodName); }

        // Engine components that run each frame (animations, particles) override these.
        internal virtual void EngineUpdate() { }
        internal virtual void EngineEnable() { }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                World.EnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _started;

        public Coroutine StartCoroutine(IEnumerator routine) { return World.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return World.StartCoroutine(this, methodName, null, false); }
        public Coroutine StartCoroutine(string methodName, object value) { return World.StartCoroutine(this, methodName, value, true); }
        public void StopCoroutine(string methodName) { World.StopCoroutines(this, methodName, null); }
        public void StopCoroutine(IEnumerator routine) { World.StopCoroutines(this, null, routine); }
        public void StopAllCoroutines() { World.StopCoroutines(this, null, null); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _routine;
        internal string _methodName;
        internal bool _done;
        internal int _resumeFrame;
        internal float _resumeTime;
        internal Func<bool> _waitUntil;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool _done;
    }
}
