// Stand-in for the Unity engine: Object.Instantiate as a deep clone of a hierarchy, copying serialized fields as Unity's serializer would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position = null, Quaternion? rotation = null)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                ScriptableObject copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                CopyFields(so, copy, new Dictionary<object, object>());
                copy.name = so.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject clone = Build(source, map);
            foreach (KeyValuePair<object, object> pair in map.ToArray())
                if (pair.Key is Component c) CopyFields(c, pair.Value, map);
            clone.name = source.name + "(Clone)";
            clone.keepOnLoad = false;
            bool stays = worldPositionStays && parent != null;
            clone.transform.parentTransform = null;
            if (parent != null)
            {
                clone.transform.parentTransform = parent;
                parent.children.Add(clone.transform);
                if (stays) { clone.transform.position = source.transform.position; clone.transform.rotation = source.transform.rotation; }
            }
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            // Awake and OnEnable run once the whole copy exists, as in Unity.
            foreach (Component c in Engine.Hierarchy(clone).SelectMany(g => g.components).ToArray())
                if (!(c is Transform)) Engine.ComponentAdded(c);
            return original is GameObject ? (Object)clone : (Object)map[original];
        }

        static GameObject Build(GameObject source, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name, source.transform is RectTransform);
            go.selfActive = source.selfActive;
            go.layer = source.layer;
            go.tag = source.tag;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = Build(child.gameObject, map);
                childCopy.transform.parentTransform = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly || t.Assembly.GetName().Name.StartsWith("UnityEngine"); }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) yield return f;
                }
            }
        }

        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            // Unity's copy of a null array, list or serializable class field is an empty or
            // default-built one, but this stub keeps null.
            if (value == null) return null;
            if (value is Object uo) return map.TryGetValue(uo, out object mapped) ? mapped : uo;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (value is Array arr)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object o in list) copy.Add(CopyValue(o, map));
                return copy;
            }
            // Unity does not serialize dictionaries, delegates or non-serializable classes, so a
            // Unity clone keeps the value its own field initializer gave it, but here the clone
            // shares the original's instance.
            if (value is IDictionary || value is Delegate) return value;
            if (t.IsValueType && IsEngineType(t)) return value;
            if (!t.IsValueType && !t.IsSerializable && !IsEngineType(t)) return value;
            // Unity serializes a plain class by the field's declared type, dropping a subclass's
            // extra fields, but this stub keeps the runtime type.
            object clone = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(value, clone, map);
            return clone;
        }
    }
}
