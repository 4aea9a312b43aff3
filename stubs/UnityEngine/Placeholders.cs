// Stands in for what a Unity scene or prefab wires in the Inspector: fills still-null serialized fields of engine
// object types with blank placeholders (child GameObjects, components on new children, blank assets).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        const int k_MaxDepth = 3;
        const BindingFlags k_Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static void Fill(Component c, int depth)
        {
            if (depth > k_MaxDepth || !(c is MonoBehaviour))
                return;
            for (Type type = c.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
            {
                FieldInfo[] fields = type.GetFields(k_Instance);
                for (int i = 0; i < fields.Length; i++)
                {
                    FieldInfo f = fields[i];
                    if (!IsSerialized(f))
                        continue;
                    if (!typeof(Object).IsAssignableFrom(f.FieldType))
                    {
                        // the Inspector never leaves a string, array or list null
                        if (f.GetValue(c) == null)
                            f.SetValue(c, Empty(f.FieldType));
                        continue;
                    }
                    // a field of the holder's own kind points back up (owner, parent), not at a new part
                    if (depth > 1 && f.FieldType.IsAssignableFrom(c.GetType()))
                        continue;
                    Object current = f.GetValue(c) as Object;
                    if (!ReferenceEquals(current, null))
                        continue;
                    Object blank = Make(f.FieldType, f.Name, c.transform, depth);
                    if (!ReferenceEquals(blank, null))
                        f.SetValue(c, blank);
                }
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), true))
                return false;
            if (f.IsDefined(typeof(HideInInspector), true))
                return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        static object Empty(Type type)
        {
            if (type == typeof(string))
                return "";
            if (type.IsArray)
                return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return Activator.CreateInstance(type);
            return null;
        }

        static Object Make(Type type, string name, Transform parent, int depth)
        {
            if (type == typeof(GameObject))
                return Child(name, parent).gameObject;
            if (type == typeof(Transform))
                return Child(name, parent);
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract || depth >= k_MaxDepth)
                    return null;
                Transform t = Child(name, parent);
                return Engine.AddComponent(t.gameObject, type, depth + 1);
            }
            return Blank(type, name);
        }

        static Transform Child(string name, Transform parent)
        {
            GameObject go = new GameObject(name, parent.gameObject.m_IsAsset);
            go.m_IsPlaceholder = true;
            go.transform.SetParent(parent, false);
            return go.transform;
        }

        // A blank asset: texture, material, clip, data object ...
        internal static Object Blank(Type type, string name)
        {
            if (type.IsAbstract || type == typeof(Object))
                return null;
            Object o;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
                o = ScriptableObject.CreateInstance(type);
            else
                o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }
    }
}
