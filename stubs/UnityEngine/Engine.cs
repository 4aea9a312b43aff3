// Stands in for the Unity engine's player loop: object bookkeeping, messages by reflection, the frame, coroutines,
// destruction and scene loading. Driven by Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Object> s_DestroyNow = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> s_DestroyLater = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo[]> s_Methods = new Dictionary<string, MethodInfo[]>();
        static string s_PendingScene;
        static float s_FixedAccumulator;

        const BindingFlags k_Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // ---- messages ----

        static MethodInfo[] FindMethods(Type type, string name)
        {
            string key = type.FullName + "::" + name;
            MethodInfo[] found;
            if (s_Methods.TryGetValue(key, out found))
                return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                MethodInfo[] ms = t.GetMethods(k_Instance);
                for (int i = 0; i < ms.Length; i++)
                {
                    if (ms[i].Name != name || ms[i].IsGenericMethodDefinition || ms[i].GetParameters().Length > 1)
                        continue;
                    bool overridden = false;
                    for (int j = 0; j < list.Count; j++)
                        if (list[j].GetBaseDefinition() == ms[i].GetBaseDefinition())
                            overridden = true;
                    if (!overridden)
                        list.Add(ms[i]);
                }
            }
            found = list.ToArray();
            s_Methods[key] = found;
            return found;
        }

        static MethodInfo Pick(MethodInfo[] ms, object arg, bool hasArg)
        {
            MethodInfo noParam = null;
            for (int i = 0; i < ms.Length; i++)
            {
                ParameterInfo[] ps = ms[i].GetParameters();
                if (ps.Length == 0)
                {
                    if (noParam == null)
                        noParam = ms[i];
                }
                else if (hasArg && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))
                {
                    return ms[i];
                }
            }
            return noParam;
        }

        // Calls method 'name' on target (no argument or the one given); returns what it returned.
        internal static object Invoke(object target, string name, object arg, bool hasArg)
        {
            MethodInfo m = Pick(FindMethods(target.GetType(), name), arg, hasArg);
            if (m == null)
                return null;
            return CallMethod(target, m, arg);
        }

        static object CallMethod(object target, MethodInfo m, object arg)
        {
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return null;
        }

        internal static void CallMessage(Component c, string name)
        {
            MethodInfo[] ms = FindMethods(c.GetType(), name);
            MethodInfo m = Pick(ms, null, false);
            if (m == null)
                return;
            object r = CallMethod(c, m, null);
            // Any message method that returns an IEnumerator is started as a coroutine here,
            // Update, FixedUpdate and LateUpdate included; Unity refuses those three as coroutines
            // and reports a script error instead.
            IEnumerator routine = r as IEnumerator;
            if (routine != null && c is MonoBehaviour)
                StartCoroutine((MonoBehaviour)c, routine, name);
        }

        // What Unity calls on a ScriptableObject once it is loaded or created.
        internal static void CallAwake(ScriptableObject o)
        {
            Invoke(o, "Awake", null, false);
            Invoke(o, "OnEnable", null, false);
        }

        internal static bool SendMessageTo(GameObject go, string name, object arg)
        {
            bool received = false;
            if (!go.activeInHierarchy)
                return false;
            Component[] cs = go.m_Components.ToArray();
            for (int i = 0; i < cs.Length; i++)
            {
                if (cs[i].m_Destroyed || !(cs[i] is MonoBehaviour))
                    continue;
                MethodInfo m = Pick(FindMethods(cs[i].GetType(), name), arg, true);
                if (m == null)
                    continue;
                received = true;
                CallMethod(cs[i], m, arg);
            }
            return received;
        }

        // ---- components, activation ----

        internal static Component AddComponent(GameObject go, Type type, int placeholderDepth)
        {
            if (go.m_Destroyed)
                return null;
            Component c;
            if (type == typeof(Transform))
                return go.transform;
            c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            AddRequired(go, type, placeholderDepth);
            if (placeholderDepth > 0)
                Placeholders.Fill(c, placeholderDepth);
            if (go.activeInHierarchy && !go.m_IsAsset)
                Wake(c);
            return c;
        }

        static void AddRequired(GameObject go, Type type, int placeholderDepth)
        {
            object[] attrs = type.GetCustomAttributes(typeof(RequireComponent), true);
            for (int i = 0; i < attrs.Length; i++)
            {
                RequireComponent rc = (RequireComponent)attrs[i];
                Type[] req = new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 };
                for (int r = 0; r < req.Length; r++)
                    if (req[r] != null && go.Find(req[r]) == null && !req[r].IsAbstract)
                        AddComponent(go, req[r], placeholderDepth);
            }
        }

        static void Wake(Component c)
        {
            if (c.m_Destroyed)
                return;
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                CallMessage(c, "Awake");
            }
            Behaviour b = c as Behaviour;
            if (b != null && b.m_Enabled && !c.m_Destroyed && c.m_GameObject.activeInHierarchy)
                CallMessage(c, "OnEnable");
        }

        static void CollectHierarchy(Transform t, List<GameObject> into)
        {
            into.Add(t.gameObject);
            for (int i = 0; i < t.m_Children.Count; i++)
                CollectHierarchy(t.m_Children[i], into);
        }

        internal static void OnBecameActive(GameObject root)
        {
            if (root.m_IsAsset)
                return;
            List<GameObject> gos = new List<GameObject>();
            CollectHierarchy(root.transform, gos);
            for (int g = 0; g < gos.Count; g++)
            {
                if (!gos[g].activeInHierarchy)
                    continue;
                Component[] cs = gos[g].m_Components.ToArray();
                for (int i = 0; i < cs.Length; i++)
                    Wake(cs[i]);
            }
        }

        internal static void OnBecameInactive(GameObject root)
        {
            List<GameObject> gos = new List<GameObject>();
            CollectHierarchy(root.transform, gos);
            for (int g = 0; g < gos.Count; g++)
            {
                // children already inactive by themselves were not enabled
                if (g > 0 && !gos[g].m_ActiveSelf)
                    continue;
                if (!ActiveAbove(gos[g], root))
                    continue;
                Component[] cs = gos[g].m_Components.ToArray();
                for (int i = 0; i < cs.Length; i++)
                {
                    Behaviour b = cs[i] as Behaviour;
                    if (b == null || b.m_Destroyed)
                        continue;
                    if (b is MonoBehaviour)
                        StopAllCoroutines((MonoBehaviour)b);
                    if (b.m_Awoken && b.m_Enabled)
                        CallMessage(b, "OnDisable");
                }
            }
        }

        // true if every GameObject between go and root (exclusive of root) is active by itself
        static bool ActiveAbove(GameObject go, GameObject root)
        {
            for (Transform t = go.transform; t != null && t != root.transform; t = t.m_Parent)
                if (!t.gameObject.m_ActiveSelf)
                    return false;
            return true;
        }

        internal static Component FindInChildren(GameObject go, Type type, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return null;
            Component c = go.Find(type);
            if (c != null)
                return c;
            for (int i = 0; i < go.transform.m_Children.Count; i++)
            {
                c = FindInChildren(go.transform.m_Children[i].gameObject, type, includeInactive);
                if (c != null)
                    return c;
            }
            return null;
        }

        internal static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> into)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            T[] cs = go.GetComponents<T>();
            for (int i = 0; i < cs.Length; i++)
                into.Add(cs[i]);
            for (int i = 0; i < go.transform.m_Children.Count; i++)
                CollectInChildren(go.transform.m_Children[i].gameObject, includeInactive, into);
        }

        internal static GameObject FindGameObject(string name)
        {
            bool rootOnly = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split(new char[] { '/' }, 2);
            for (int i = 0; i < s_GameObjects.Count; i++)
            {
                GameObject go = s_GameObjects[i];
                if (go.m_Destroyed || go.name != parts[0] || !go.activeInHierarchy)
                    continue;
                if (rootOnly && go.transform.m_Parent != null)
                    continue;
                if (parts.Length == 1)
                    return go;
                Transform t = go.transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy)
                    return t.gameObject;
            }
            return null;
        }

        // ---- creation as a scene or prefab would ----

        internal static GameObject CreateSceneObject(string name, bool active, Type[] components)
        {
            GameObject go = new GameObject(name);
            go.m_ActiveSelf = false;
            for (int i = 0; i < components.Length; i++)
                AddComponent(go, components[i], 1);
            if (active)
                go.SetActive(true);
            return go;
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj, float time)
        {
            if (time < 0f)
                s_DestroyNow.Add(obj);
            else
                s_DestroyLater.Add(new KeyValuePair<Object, float>(obj, time));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
                return;
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            // Destroying a Transform here destroys its whole GameObject and hierarchy; Unity
            // refuses to destroy a Transform and logs an error instead.
            if (c is Transform)
                go = c.gameObject;
            if (go != null)
            {
                if (go.activeInHierarchy)
                    OnBecameInactive(go);
                List<GameObject> gos = new List<GameObject>();
                CollectHierarchy(go.transform, gos);
                for (int g = 0; g < gos.Count; g++)
                {
                    Component[] cs = gos[g].m_Components.ToArray();
                    for (int i = 0; i < cs.Length; i++)
                        DestroyComponent(cs[i], false);
                }
                if (go.transform.m_Parent != null)
                    go.transform.m_Parent.m_Children.Remove(go.transform);
                for (int g = 0; g < gos.Count; g++)
                {
                    gos[g].m_Destroyed = true;
                    s_GameObjects.Remove(gos[g]);
                }
            }
            else if (c != null)
            {
                DestroyComponent(c, true);
                c.m_GameObject.m_Components.Remove(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static void DestroyComponent(Component c, bool disable)
        {
            if (c.m_Destroyed)
                return;
            Behaviour b = c as Behaviour;
            if (b is MonoBehaviour)
                StopAllCoroutines((MonoBehaviour)b);
            if (disable && b != null && b.m_Awoken && b.m_Enabled && c.m_GameObject.activeInHierarchy)
                CallMessage(b, "OnDisable");
            if (c.m_Awoken)
                CallMessage(c, "OnDestroy");
            c.m_Destroyed = true;
        }

        static void ProcessDestroys()
        {
            for (int i = 0; i < s_DestroyLater.Count; i++)
            {
                if (s_DestroyLater[i].Value <= Time.time)
                {
                    s_DestroyNow.Add(s_DestroyLater[i].Key);
                    s_DestroyLater.RemoveAt(i);
                    i--;
                }
            }
            while (s_DestroyNow.Count > 0)
            {
                Object[] list = s_DestroyNow.ToArray();
                s_DestroyNow.Clear();
                for (int i = 0; i < list.Length; i++)
                    DestroyNow(list[i]);
            }
        }

        // ---- scenes ----

        internal static void RequestScene(string name)
        {
            s_PendingScene = name;
        }

        static void LoadPendingScene()
        {
            string name = s_PendingScene;
            s_PendingScene = null;
            GameObject[] all = s_GameObjects.ToArray();
            for (int i = 0; i < all.Length; i++)
                if (!all[i].m_Destroyed && all[i].transform.m_Parent == null && !all[i].m_DontDestroyOnLoad)
                    DestroyNow(all[i]);
            if (Host.SceneLoaded != null)
                Host.SceneLoaded(name);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
                return null;
            if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.m_Owner = owner;
            co.m_Routine = routine;
            co.m_MethodName = methodName;
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        // Runs the coroutine until its next wait.
        static void Step(Coroutine co)
        {
            co.m_Wait = null;
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.m_Done)
                    return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                        Finish(co);
                    continue;
                }
                object cur = top.Current;
                co.m_WaitFrame = Time.frameCount;
                if (cur is CustomYieldInstruction)
                {
                    co.m_Wait = cur;
                    return;
                }
                IEnumerator nested = cur as IEnumerator;
                if (nested != null)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                if (cur is WaitForSeconds)
                    co.m_WaitUntil = Time.time + ((WaitForSeconds)cur).m_Seconds;
                // null (next frame) waits on the coroutine itself; Ready treats it like any other value
                co.m_Wait = cur ?? co;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            co.m_Stack.Clear();
            s_Coroutines.Remove(co);
        }

        static bool Ready(Coroutine co)
        {
            object w = co.m_Wait;
            if (w is WaitForEndOfFrame || w is WaitForFixedUpdate)
                return false;
            if (w is CustomYieldInstruction)
                return !((CustomYieldInstruction)w).keepWaiting;
            if (w is Coroutine && w != co)
                return ((Coroutine)w).m_Done;
            if (w is WaitForSeconds)
                return Time.time >= co.m_WaitUntil && Time.frameCount > co.m_WaitFrame;
            return Time.frameCount > co.m_WaitFrame;
        }

        static void ResumeWhere(Predicate<Coroutine> ready)
        {
            Coroutine[] list = s_Coroutines.ToArray();
            for (int i = 0; i < list.Length; i++)
            {
                Coroutine co = list[i];
                if (!co.m_Done && ready(co))
                    Step(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, Coroutine which, string methodName)
        {
            Coroutine[] list = s_Coroutines.ToArray();
            for (int i = 0; i < list.Length; i++)
            {
                Coroutine co = list[i];
                if (co.m_Owner != owner)
                    continue;
                if ((routine != null && co.m_Routine == routine) || (which != null && co == which)
                    || (methodName != null && co.m_MethodName == methodName))
                    Finish(co);
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            Coroutine[] list = s_Coroutines.ToArray();
            for (int i = 0; i < list.Length; i++)
                if (list[i].m_Owner == owner)
                    Finish(list[i]);
        }

        // ---- the frame ----

        static bool Runs(MonoBehaviour b)
        {
            return !b.m_Destroyed && !b.m_PendingDestroy && b.m_Awoken && b.m_Enabled
                && !b.m_GameObject.m_PendingDestroy && b.m_GameObject.activeInHierarchy;
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            for (int g = 0; g < s_GameObjects.Count; g++)
            {
                List<Component> cs = s_GameObjects[g].m_Components;
                for (int i = 0; i < cs.Count; i++)
                {
                    MonoBehaviour b = cs[i] as MonoBehaviour;
                    if (b != null)
                        list.Add(b);
                }
            }
            return list;
        }

        static void CallStarts(List<MonoBehaviour> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                MonoBehaviour b = list[i];
                if (!b.m_Started && Runs(b))
                {
                    b.m_Started = true;
                    CallMessage(b, "Start");
                }
            }
        }

        static void CallAll(List<MonoBehaviour> list, string name)
        {
            for (int i = 0; i < list.Count; i++)
                if (list[i].m_Started && Runs(list[i]))
                    CallMessage(list[i], name);
        }

        internal static void Frame()
        {
            Time.BeginFrame();

            CallStarts(Behaviours());
            s_FixedAccumulator += Time.deltaTime;
            // Nothing in this loop caps the number of fixed steps, unlike Unity's
            // Time.maximumDeltaTime limit: with fixedDeltaTime 0.02 and an accumulated 0.5,
            // FixedUpdate runs 25 times in one frame.
            while (s_FixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                List<MonoBehaviour> fixedList = Behaviours();
                CallStarts(fixedList);
                Time.s_InFixedStep = true;
                CallAll(fixedList, "FixedUpdate");
                Time.s_InFixedStep = false;
                ResumeWhere(delegate(Coroutine co) { return co.m_Wait is WaitForFixedUpdate; });
            }

            List<MonoBehaviour> list = Behaviours();
            CallStarts(list);
            CallAll(list, "Update");
            ResumeWhere(Ready);
            CallAll(Behaviours(), "LateUpdate");
            ResumeWhere(delegate(Coroutine co) { return co.m_Wait is WaitForEndOfFrame; });

            ProcessDestroys();
            if (s_PendingScene != null)
                LoadPendingScene();

            if (WaitingForNetwork())
                System.Threading.Thread.Sleep(1);
        }

        // True when some coroutine waits on a CustomYieldInstruction (real HTTP), so the loop need not spin flat out.
        static bool WaitingForNetwork()
        {
            for (int i = 0; i < s_Coroutines.Count; i++)
            {
                CustomYieldInstruction w = s_Coroutines[i].m_Wait as CustomYieldInstruction;
                if (w != null && w.keepWaiting)
                    return true;
            }
            return false;
        }

        internal static void Reset()
        {
            s_PendingScene = null;
            GameObject[] all = s_GameObjects.ToArray();
            for (int i = 0; i < all.Length; i++)
                if (!all[i].m_Destroyed && all[i].transform.m_Parent == null)
                    DestroyNow(all[i]);
            s_GameObjects.Clear();
            s_Coroutines.Clear();
            s_DestroyNow.Clear();
            s_DestroyLater.Clear();
            s_FixedAccumulator = 0f;
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Transform parent, bool setPose, Vector3 position, Quaternion rotation)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject;
            if (srcGo == null && original is Component)
                srcGo = ((Component)original).gameObject;
            if (srcGo == null)
            {
                Object copy = original.CloneShallow();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> clones = new List<Component>();
            GameObject root = CloneTree(srcGo.transform, map, clones);
            root.name = srcGo.name + "(Clone)";
            for (int i = 0; i < clones.Count; i++)
                Remap(clones[i], map);

            bool active = srcGo.m_ActiveSelf;
            root.m_ActiveSelf = false;
            root.transform.SetParent(parent, false);
            if (setPose)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            for (int i = 0; i < clones.Count; i++)
                if (!(clones[i] is Transform))
                    Placeholders.Fill(clones[i], 1);
            root.SetActive(active);

            if (original is GameObject)
                return root;
            return map[original];
        }

        static GameObject CloneTree(Transform src, Dictionary<Object, Object> map, List<Component> clones)
        {
            GameObject srcGo = src.gameObject;
            GameObject go = new GameObject(srcGo.name);
            go.m_ActiveSelf = srcGo.m_ActiveSelf;
            go.m_IsPlaceholder = srcGo.m_IsPlaceholder;
            go.m_IsBlankPrefab = srcGo.m_IsBlankPrefab;
            go.tag = srcGo.tag;
            go.layer = srcGo.layer;
            map[srcGo] = go;
            Transform t = go.transform;
            t.localPosition = src.localPosition;
            t.localRotation = src.localRotation;
            t.localScale = src.localScale;
            map[src] = t;
            for (int i = 0; i < srcGo.m_Components.Count; i++)
            {
                Component sc = srcGo.m_Components[i];
                if (sc is Transform || sc.m_Destroyed)
                    continue;
                Component c = (Component)sc.CloneShallow();
                c.m_GameObject = go;
                c.m_Awoken = false;
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                    mb.m_Started = false;
                go.m_Components.Add(c);
                map[sc] = c;
                clones.Add(c);
            }
            for (int i = 0; i < src.m_Children.Count; i++)
            {
                if (src.m_Children[i].m_Destroyed)
                    continue;
                GameObject child = CloneTree(src.m_Children[i], map, clones);
                child.transform.m_Parent = t;
                t.m_Children.Add(child.transform);
            }
            return go;
        }

        // Points references to objects inside the cloned hierarchy at their clones; Object arrays and lists get their own copy.
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            // Only fields that hold an Object, or an array or List<T> of Objects, are remapped;
            // Objects referenced from inside nested serializable classes keep pointing at the
            // source hierarchy, whereas Unity's Instantiate remaps those as well.
            for (Type type = c.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component) && type != null; type = type.BaseType)
            {
                FieldInfo[] fields = type.GetFields(k_Instance);
                for (int i = 0; i < fields.Length; i++)
                {
                    FieldInfo f = fields[i];
                    object v = f.GetValue(c);
                    if (v == null)
                        continue;
                    Object o = v as Object;
                    if (o != null)
                    {
                        Object to;
                        if (map.TryGetValue(o, out to))
                            f.SetValue(c, to);
                        continue;
                    }
                    Type ft = f.FieldType;
                    if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType()))
                    {
                        Array src = (Array)v;
                        Array dst = Array.CreateInstance(ft.GetElementType(), src.Length);
                        for (int k = 0; k < src.Length; k++)
                            dst.SetValue(MapOne(src.GetValue(k) as Object, map), k);
                        f.SetValue(c, dst);
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)
                        && typeof(Object).IsAssignableFrom(ft.GetGenericArguments()[0]))
                    {
                        IList src = (IList)v;
                        IList dst = (IList)Activator.CreateInstance(ft);
                        for (int k = 0; k < src.Count; k++)
                            dst.Add(MapOne(src[k] as Object, map));
                        f.SetValue(c, dst);
                    }
                }
            }
        }

        static Object MapOne(Object o, Dictionary<Object, Object> map)
        {
            Object to;
            if (!ReferenceEquals(o, null) && map.TryGetValue(o, out to))
                return to;
            return o;
        }
    }
}
