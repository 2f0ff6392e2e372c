// Object.Instantiate's work in the engine stand-in: clones a hierarchy and its components,
// copies serialized fields (public or [SerializeField]; new lists, arrays and [Serializable]
// classes) and points references inside the original hierarchy at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // An Object that is neither a GameObject nor a Component comes back as itself,
            // uncopied; Unity makes a new copy, for example of a ScriptableObject.
            if (source == null) return original;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<GameObject> hierarchy = source.Hierarchy();
            World.BeginBuild();
            GameObject root = null;
            try
            {
                foreach (GameObject g in hierarchy)
                {
                    GameObject c = new GameObject(g.name) { tag = g.tag, layer = g.layer };
                    c._activeSelf = g._activeSelf;
                    map[g] = c;
                    map[g.transform] = c.transform;
                    c.transform.localPosition = g.transform.localPosition;
                    c.transform.localRotation = g.transform.localRotation;
                    c.transform.localScale = g.transform.localScale;
                    if (g == source) root = c;
                    else
                    {
                        c.transform._parent = (Transform)map[g.transform.parent];
                        c.transform._parent._children.Add(c.transform);
                    }
                }
                root.name = source.name + "(Clone)";
                root.transform.localPosition = position ?? source.transform.position;
                root.transform.localRotation = rotation ?? source.transform.rotation;
                List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
                foreach (GameObject g in hierarchy)
                    foreach (Component sc in g._components)
                    {
                        if (sc is Transform) continue;
                        Component cc = (Component)Activator.CreateInstance(sc.GetType(), true);
                        cc._gameObject = (GameObject)map[g];
                        cc._gameObject._components.Add(cc);
                        if (sc is Behaviour) ((Behaviour)cc)._enabled = ((Behaviour)sc)._enabled;
                        map[sc] = cc;
                        pairs.Add(new KeyValuePair<Component, Component>(sc, cc));
                    }
                foreach (KeyValuePair<Component, Component> p in pairs)
                    CopyFields(p.Key.GetType(), p.Key, p.Value, map, 0);
            }
            finally
            {
                World.EndBuild(root ?? source);
            }
            return (Object)map[original];
        }

        static void CopyFields(Type type, object from, object to, Dictionary<object, object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) f.SetValue(to, Copy(f.GetValue(from), map, depth));
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return CanSerialize(f.FieldType);
        }

        static bool CanSerialize(Type t)
        {
            if (t.IsArray) return CanSerialize(t.GetElementType());
            // Lists of lists and arrays of arrays count as serializable here, though Unity does
            // not serialize such nested collections.
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && CanSerialize(t.GetGenericArguments()[0]);
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace != "System" && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object Copy(object value, Dictionary<object, object> map, int depth)
        {
            // A null field stays null in the clone, while Unity's serializer gives a field of a
            // [Serializable] class type a new instance.
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (value is Object)
            {
                object mapped;
                return map.TryGetValue(value, out mapped) ? mapped : value;
            }
            // Past depth 7 the original object is put in the clone and shared by both; Unity's
            // serializer copies nested data further, to its limit of 10.
            if (depth > 7) return value;
            Type type = value.GetType();
            if (type.IsArray)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++) copy.SetValue(Copy(source.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) copy.Add(Copy(item, map, depth + 1));
                return copy;
            }
            if (!type.IsValueType && type.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(type, value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }
    }
}
