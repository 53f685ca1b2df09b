// Stand-in engine internals (not the real engine): scenes and their root objects, the life cycle of
// components (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), Invoke, Destroy and the
// copying done by Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        internal string name;
        internal bool live;
        internal readonly List<GameObject> roots = new List<GameObject>();

        internal SceneData(string name)
        {
            this.name = name;
        }
    }

    // The messages a component type answers (found by reflection, private ones and base classes too).
    internal sealed class Messages
    {
        internal MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit;
        internal FieldInfo[] Fields;
    }

    internal static class World
    {
        internal static SceneData s_Active = new SceneData("") { live = true };
        internal static SceneData s_DontDestroy = new SceneData("DontDestroyOnLoad") { live = true };
        internal static SceneData s_Loading;

        sealed class InvokeEntry
        {
            internal MonoBehaviour target;
            internal string method;
            internal float at;
        }

        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<Type, Messages> s_Messages = new Dictionary<Type, Messages>();

        internal static SceneData SceneForNewObjects { get { return s_Loading ?? s_Active; } }

        // ---- scenes and roots ----
        internal static void AddRoot(GameObject go, SceneData scene)
        {
            go.m_Scene = scene;
            if (scene != null)
            {
                scene.roots.Add(go);
            }
        }

        static void RemoveRoot(GameObject go)
        {
            if (go.m_Scene != null)
            {
                go.m_Scene.roots.Remove(go);
            }
            go.m_Scene = null;
        }

        internal static int RootIndex(Transform t)
        {
            SceneData s = t.gameObject.m_Scene;
            return s != null ? s.roots.IndexOf(t.gameObject) : 0;
        }

        internal static void MoveToDontDestroy(GameObject root)
        {
            if (root.m_Scene == s_DontDestroy)
            {
                return;
            }
            RemoveRoot(root);
            AddRoot(root, s_DontDestroy);
            SyncTree(root);
        }

        internal static List<SceneData> LiveScenes()
        {
            List<SceneData> list = new List<SceneData>();
            // Only the active scene and the DontDestroyOnLoad scene are counted as live here, and
            // an inactive active scene leaves just the DontDestroyOnLoad one; Unity can keep
            // several scenes loaded and running at once.
            if (s_Active.live)
            {
                list.Add(s_Active);
            }
            list.Add(s_DontDestroy);
            return list;
        }

        // Every object of the live scenes, depth first, in sibling order.
        internal static List<GameObject> AllLiveObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (SceneData s in LiveScenes())
            {
                foreach (GameObject root in s.roots.ToArray())
                {
                    AddTree(root, list);
                }
            }
            return list;
        }

        static void AddTree(GameObject go, List<GameObject> list)
        {
            if (go.m_Destroyed)
            {
                return;
            }
            list.Add(go);
            foreach (Transform c in go.transform.m_Children)
            {
                AddTree(c.gameObject, list);
            }
        }

        internal static bool IsLive(GameObject go)
        {
            if (Object.IsNull(go) || !go.activeInHierarchy)
            {
                return false;
            }
            SceneData s = go.transform.root.gameObject.m_Scene;
            return s != null && s.live;
        }

        // ---- hierarchy ----
        internal static void SetParent(Transform t, Transform p, bool worldPositionStays)
        {
            Link(t, p, worldPositionStays);
            SyncTree(t.gameObject);
        }

        static void Link(Transform t, Transform p, bool worldPositionStays)
        {
            if (t.m_Parent == p && (p != null || t.gameObject.m_Scene != null))
            {
                return;
            }
            Vector3 pos = t.position;
            Quaternion rot = t.rotation;
            Vector3 scale = t.lossyScale;
            SceneData scene = t.root.gameObject.m_Scene;
            if (t.m_Parent != null)
            {
                t.m_Parent.m_Children.Remove(t);
            }
            else
            {
                RemoveRoot(t.gameObject);
            }
            t.m_Parent = p;
            if (p != null)
            {
                p.m_Children.Add(t);
            }
            else
            {
                AddRoot(t.gameObject, scene ?? SceneForNewObjects);
            }
            if (worldPositionStays)
            {
                t.position = pos;
                t.rotation = rot;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                t.localScale = new Vector3(ps.x != 0f ? scale.x / ps.x : 0f, ps.y != 0f ? scale.y / ps.y : 0f, ps.z != 0f ? scale.z / ps.z : 0f);
            }
        }

        // ---- components ----
        static bool IsUIType(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                // This stub picks a RectTransform by the type's namespace alone. So a
                // UnityEngine.UI type gets one even without asking for it, and a type from another
                // namespace that requires a RectTransform keeps a plain Transform. Unity decides
                // this from RequireComponent attributes.
                if (t.Namespace == "UnityEngine.UI")
                {
                    return true;
                }
            }
            return false;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform))
                {
                    ToRectTransform(go);
                }
                return go.transform;
            }
            if (IsUIType(type))
            {
                ToRectTransform(go);
            }
            // Only the requested component is created here, and RequireComponent attributes are
            // ignored. Unity's AddComponent also adds every component that the type's
            // RequireComponent attributes name and the object lacks.
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            SyncComponent(c, IsLive(go));
            return c;
        }

        // Swaps a plain Transform for a RectTransform in place, as adding a UI component does.
        internal static void ToRectTransform(GameObject go)
        {
            Transform old = go.transform;
            if (old is RectTransform)
            {
                return;
            }
            RectTransform r = new RectTransform();
            r.m_GameObject = go;
            r.m_Parent = old.m_Parent;
            r.m_Children = old.m_Children;
            r.m_LocalPosition = old.m_LocalPosition;
            r.m_LocalRotation = old.m_LocalRotation;
            r.m_LocalScale = old.m_LocalScale;
            if (old.m_Parent != null)
            {
                List<Transform> siblings = old.m_Parent.m_Children;
                siblings[siblings.IndexOf(old)] = r;
            }
            foreach (Transform c in r.m_Children)
            {
                c.m_Parent = r;
            }
            go.m_Components[0] = r;
            old.m_Destroyed = true;
        }

        internal static bool IsEnabled(Component c)
        {
            Behaviour b = c as Behaviour;
            return b == null || b.enabled;
        }

        // ---- life cycle ----
        internal static Messages MessagesOf(Type type)
        {
            Messages m;
            if (s_Messages.TryGetValue(type, out m))
            {
                return m;
            }
            m = new Messages();
            m.Awake = Find(type, "Awake");
            m.OnEnable = Find(type, "OnEnable");
            m.Start = Find(type, "Start");
            m.Update = Find(type, "Update");
            m.LateUpdate = Find(type, "LateUpdate");
            m.OnDisable = Find(type, "OnDisable");
            m.OnDestroy = Find(type, "OnDestroy");
            m.OnApplicationQuit = Find(type, "OnApplicationQuit");
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            }
            m.Fields = fields.ToArray();
            s_Messages[type] = m;
            return m;
        }

        static MethodInfo Find(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                MethodInfo mi = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (mi != null && !mi.IsAbstract)
                {
                    return mi;
                }
            }
            return null;
        }

        internal static void Call(Component c, MethodInfo m)
        {
            if (m == null)
            {
                return;
            }
            try
            {
                object r = m.Invoke(c, null);
                if (r is IEnumerator && c is MonoBehaviour)
                {
                    ((MonoBehaviour)c).StartCoroutine((IEnumerator)r);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        internal static void Sync(Component c)
        {
            SyncComponent(c, IsLive(c.gameObject));
        }

        internal static void SyncTree(GameObject go)
        {
            if (go.m_Destroyed)
            {
                return;
            }
            bool live = IsLive(go);
            foreach (Component c in go.m_Components.ToArray())
            {
                SyncComponent(c, live);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                SyncTree(child.gameObject);
            }
        }

        static void SyncComponent(Component c, bool live)
        {
            if (c.m_Destroyed || c is Transform)
            {
                return;
            }
            Messages m = MessagesOf(c.GetType());
            if (live)
            {
                if (!c.m_Awoken)
                {
                    c.m_Awoken = true;
                    Call(c, m.Awake);
                    if (c.m_Destroyed || !IsLive(c.gameObject))
                    {
                        return;
                    }
                }
                bool enabled = IsEnabled(c);
                if (enabled && !c.m_EnableCalled)
                {
                    c.m_EnableCalled = true;
                    Call(c, m.OnEnable);
                }
                else if (!enabled && c.m_EnableCalled)
                {
                    c.m_EnableCalled = false;
                    Call(c, m.OnDisable);
                }
            }
            else
            {
                if (c.m_EnableCalled)
                {
                    c.m_EnableCalled = false;
                    Call(c, m.OnDisable);
                }
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.m_Coroutines.Count > 0)
                {
                    mb.StopAllCoroutines();
                }
            }
        }

        // The components of live objects, for one frame's phases.
        internal static List<Component> LiveComponents()
        {
            List<Component> list = new List<Component>();
            foreach (GameObject go in AllLiveObjects())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.m_Components)
                    {
                        if (!(c is Transform))
                        {
                            list.Add(c);
                        }
                    }
                }
            }
            return list;
        }

        static bool Runs(Component c)
        {
            return !c.m_Destroyed && c.m_EnableCalled && IsEnabled(c) && IsLive(c.gameObject);
        }

        internal static void StartPhase(List<Component> comps)
        {
            foreach (Component c in comps)
            {
                if (!c.m_Started && Runs(c))
                {
                    c.m_Started = true;
                    Call(c, MessagesOf(c.GetType()).Start);
                }
            }
        }

        internal static void UpdatePhase(List<Component> comps, bool late)
        {
            foreach (Component c in comps)
            {
                if (c.m_Started && Runs(c))
                {
                    Messages m = MessagesOf(c.GetType());
                    Call(c, late ? m.LateUpdate : m.Update);
                }
            }
        }

        internal static void CoroutinePhase(List<Component> comps, bool endOfFrame)
        {
            foreach (Component c in comps)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Coroutines.Count == 0 || mb.m_Destroyed)
                {
                    continue;
                }
                foreach (Coroutine co in mb.m_Coroutines.ToArray())
                {
                    if (!co.m_Done && co.Ready(endOfFrame) && !mb.m_Destroyed && IsLive(mb.gameObject))
                    {
                        co.Step();
                    }
                }
            }
        }

        internal static void QuitPhase()
        {
            foreach (Component c in LiveComponents())
            {
                if (c.m_Awoken && !c.m_Destroyed)
                {
                    Call(c, MessagesOf(c.GetType()).OnApplicationQuit);
                }
            }
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour target, string method, float time)
        {
            if (FindMethod(target.GetType(), method) == null)
            {
                Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            s_Invokes.Add(new InvokeEntry { target = target, method = method, at = Time.time + time });
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo mi = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (mi != null)
                {
                    return mi;
                }
            }
            return null;
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            s_Invokes.RemoveAll(e => e.target == (object)target && (method == null || e.method == method));
        }

        internal static void InvokePhase()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.at > Time.time || !s_Invokes.Contains(e))
                {
                    continue;
                }
                s_Invokes.Remove(e);
                if (!e.target.m_Destroyed)
                {
                    Call(e.target, FindMethod(e.target.GetType(), e.method));
                }
            }
        }

        // ---- Destroy ----
        internal static void QueueDestroy(Object obj, float t)
        {
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyPhase()
        {
            foreach (KeyValuePair<Object, float> e in s_DestroyQueue.ToArray())
            {
                if (e.Value <= Time.time)
                {
                    s_DestroyQueue.Remove(e);
                    if (!e.Key.m_Destroyed)
                    {
                        DestroyNow(e.Key);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                DestroyTree(go);
                Transform t = go.transform;
                if (t.m_Parent != null)
                {
                    t.m_Parent.m_Children.Remove(t);
                }
                else
                {
                    RemoveRoot(go);
                }
            }
            else if (comp is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed; destroy the game object instead.");
            }
            else if (comp != null)
            {
                DestroyComponent(comp);
                comp.gameObject.m_Components.Remove(comp);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            if (go.m_Destroyed)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                DestroyComponent(c);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            go.m_Destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed)
            {
                return;
            }
            if (!(c is Transform))
            {
                Messages m = MessagesOf(c.GetType());
                if (c.m_EnableCalled)
                {
                    c.m_EnableCalled = false;
                    Call(c, m.OnDisable);
                }
                if (c.m_Awoken)
                {
                    Call(c, m.OnDestroy);
                }
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    mb.StopAllCoroutines();
                    CancelInvoke(mb, null);
                }
            }
            c.m_Destroyed = true;
        }

        // Destroys every object, DontDestroyOnLoad ones too, and forgets pending work (for tests).
        internal static void Reset()
        {
            foreach (SceneData s in new SceneData[] { s_Active, s_DontDestroy })
            {
                foreach (GameObject root in s.roots.ToArray())
                {
                    DestroyNow(root);
                }
            }
            s_Invokes.Clear();
            s_DestroyQueue.Clear();
            s_Loading = null;
        }

        // ---- Instantiate ----
        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, bool usePose, Vector3 position, Quaternion rotation)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject src = original as GameObject;
            if (src == null && original is Component)
            {
                src = ((Component)original).gameObject;
            }
            if (src == null)
            {
                // Objects that are neither GameObjects nor components are copied with
                // MemberwiseClone in this stub, so reference-typed fields such as lists and nested
                // classes stay shared with the original. Unity copies through serialization, so
                // the clone gets its own copies of serialized data.
                Object copy = (Object)s_MemberwiseClone.Invoke(original, null);
                copy.m_InstanceID = Object.NewInstanceID();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(src, map);
            foreach (Object o in map.Values)
            {
                Component c = o as Component;
                if (c != null)
                {
                    Remap(c, map);
                    c.ResetCloneState();
                }
            }
            Transform rt = root.transform;
            rt.m_Parent = null;
            root.name = src.name + "(Clone)";
            foreach (Object o in map.Values)
            {
                if (o is Component)
                {
                    try
                    {
                        ((Component)o).OnCloned();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            AddRoot(root, SceneForNewObjects);
            if (parent != null)
            {
                Link(rt, parent, worldPositionStays);
            }
            if (usePose)
            {
                rt.position = position;
                rt.rotation = rotation;
            }
            SyncTree(root);
            return original is Component ? map[original] : root;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(src.name, false);
            g.m_Components.Clear();
            g.m_ActiveSelf = src.m_ActiveSelf;
            g.tag = src.tag;
            g.layer = src.layer;
            map[src] = g;
            foreach (Component c in src.m_Components)
            {
                if (c.m_Destroyed)
                {
                    continue;
                }
                Component copy = (Component)s_MemberwiseClone.Invoke(c, null);
                copy.m_InstanceID = Object.NewInstanceID();
                map[c] = copy;
                g.m_Components.Add(copy);
            }
            foreach (Transform child in src.transform.m_Children)
            {
                CloneTree(child.gameObject, map);
            }
            return g;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in MessagesOf(c.GetType()).Fields)
            {
                object v = f.GetValue(c);
                if (v == null || f.FieldType.IsValueType)
                {
                    continue;
                }
                if (v is Object)
                {
                    Object m;
                    if (map.TryGetValue((Object)v, out m))
                    {
                        f.SetValue(c, m);
                    }
                }
                else if (v is UnityEngine.Events.UnityEventBase)
                {
                    // In this stub, each UnityEvent field of a cloned component is replaced by a
                    // new empty instance of its type, so listeners set up on the original are
                    // lost. Unity copies the persistent listeners of serialized UnityEvents to the
                    // clone.
                    f.SetValue(c, Activator.CreateInstance(v.GetType(), true));
                }
                else if (v is Array)
                {
                    Array a = (Array)((Array)v).Clone();
                    for (int i = 0; i < a.Length; i++)
                    {
                        a.SetValue(MapElement(a.GetValue(i), map), i);
                    }
                    f.SetValue(c, a);
                }
                else if (v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                {
                    IList list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in (IList)v)
                    {
                        list.Add(MapElement(e, map));
                    }
                    f.SetValue(c, list);
                }
            }
        }

        static object MapElement(object e, Dictionary<Object, Object> map)
        {
            Object m;
            if (e is Object && map.TryGetValue((Object)e, out m))
            {
                return m;
            }
            return e;
        }
    }
}
