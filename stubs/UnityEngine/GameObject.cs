// Stand-in for UnityEngine.GameObject: name, tag, layer, activity, components, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _asset;
        internal bool _dontDestroy;
        readonly Transform _transform;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            _transform = new Transform();
            _transform._gameObject = this;
            _components.Add(_transform);
            World.Register(this);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t._parent)
                    if (!t._gameObject._activeSelf) return false;
                return true;
            }
        }

        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        internal bool IsAsset { get { return _transform.root._gameObject._asset; } }

        public void SetActive(bool value)
        {
            World.ChangeActive(this, () => _activeSelf = value);
        }

        public void SetActiveRecursively(bool state)
        {
            World.ChangeActive(this, () => { foreach (GameObject g in Hierarchy()) g._activeSelf = state; });
        }

        // This object and all its descendants, parents first.
        internal List<GameObject> Hierarchy()
        {
            List<GameObject> list = new List<GameObject> { this };
            for (int i = 0; i < list.Count; i++)
                foreach (Transform c in list[i]._transform._children) list.Add(c._gameObject);
            return list;
        }

        public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponentInChildren<T>() where T : class
        {
            foreach (GameObject g in Hierarchy())
                if (g.activeInHierarchy)
                {
                    T c = g.GetComponent<T>();
                    if (c != null) return c;
                }
            return null;
        }

        public T[] GetComponentsInChildren<T>() where T : class { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class
        {
            return Hierarchy().Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g._components.OfType<T>()).ToArray();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0 == typeof(Renderer) ? typeof(MeshRenderer) : r.m_Type0 == typeof(Collider) ? typeof(BoxCollider) : r.m_Type0);
            Component c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            _components.Add(c);
            World.Wake(c);
            return c;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (MonoBehaviour mb in _components.OfType<MonoBehaviour>().ToList())
                received |= World.Call(mb, methodName, value, true);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            // Compares the whole name only. Unity instead walks the hierarchy like a path when the
            // name contains '/'.
            return World.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined simply finds nothing and gives null in this stub, unlike
            // Unity, which throws.
            return World.Live().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }
    }
}
