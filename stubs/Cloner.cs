// Stand-in for the Unity engine: Instantiate's copy of a hierarchy. No engine code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        static readonly Assembly engine = typeof(Object).Assembly;

        // The fields the serializer keeps: public or [SerializeField] ones in game scripts, all state in engine types.
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && (t.Assembly == engine || f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        yield return f;
        }

        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation, Transform parent) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            // Anything that is neither a GameObject nor a component is returned as it is rather
            // than copied, whereas Unity's Instantiate copies it.
            if (source == null)
                return original;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Copy(source, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform))
                    foreach (FieldInfo f in Fields(from.GetType()))
                        f.SetValue(pair.Value, Remap(f.GetValue(from), map));
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = source.transform.position;
            copy.transform.localRotation = source.transform.rotation;
            if (parent != null)
                copy.transform.SetParent(parent);
            if (position.HasValue)
                copy.transform.position = position.Value;
            if (rotation.HasValue)
                copy.transform.rotation = rotation.Value;
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            Transform from = source.transform, to = copy.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            foreach (Component component in source.components.Skip(1).Where(k => !k.destroyed))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (Transform child in from.children.ToList())
                Copy(child.gameObject, map).transform.SetParent(to, false);
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                if (!array.GetType().GetElementType().IsValueType)
                    for (int i = 0; i < copy.Length; i++)
                        copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            // Lists and instances of serializable classes come back as the same reference, so the
            // copy and the original share them; Unity's serializer gives the copy its own.
            return value;
        }
    }
}
