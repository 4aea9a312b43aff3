// Stands in for the parts of a prefab that the Unity project's prefab files would hold (they are not written): the
// Player and the tests name a child object and its components under the prefab that Resources.Load gives for a
// path, so code that looks its parts up by name (transform.FindChild("Label")) finds them in every copy.
using System;

namespace UnityEngine
{
    public static class Prefabs
    {
        // Adds (once) the named child with its components to the prefab at path; returns the child. A child
        // name with '/' ("IconRoot/Icon") names a deeper part: the levels missing on the way are made too.
        public static GameObject AddPart(string path, string childName, params Type[] components)
        {
            return AddPart((GameObject)Resources.Load(path, typeof(GameObject)), childName, components);
        }

        // The same under a prefab already loaded (e.g. Resources.Load(path, typeof(SomeComponent)), or a part of one).
        public static GameObject AddPart(GameObject prefab, string childName, params Type[] components)
        {
            Transform child = prefab.transform;
            foreach (string level in childName.Split('/'))
            {
                Transform next = child.Find(level);
                if (next == null)
                {
                    GameObject go = new GameObject(level, true);
                    go.transform.SetParent(child, false);
                    next = go.transform;
                }
                child = next;
            }
            for (int i = 0; i < components.Length; i++)
            {
                if (child.gameObject.Find(components[i]) == null)
                    Engine.AddComponent(child.gameObject, components[i], 1);
            }
            return child.gameObject;
        }
    }
}
