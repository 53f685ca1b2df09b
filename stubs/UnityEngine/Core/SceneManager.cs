// Stand-in for Unity's UnityEngine.SceneManagement (not the real engine): scenes are the ones the host
// registered with Player.RegisterScene; loading one destroys the old scene's objects (not DontDestroyOnLoad).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal SceneData m_Data;

        internal Scene(SceneData data)
        {
            m_Data = data;
        }

        public string name { get { return m_Data != null ? m_Data.name : null; } }

        public GameObject[] GetRootGameObjects()
        {
            return m_Data != null ? m_Data.roots.ToArray() : new GameObject[0];
        }

        public static bool operator ==(Scene a, Scene b) { return a.m_Data == b.m_Data; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Data != b.m_Data; }
        public override bool Equals(object other) { return other is Scene && ((Scene)other).m_Data == m_Data; }
        public override int GetHashCode() { return m_Data != null ? m_Data.GetHashCode() : 0; }
    }

    public static class SceneManager
    {
        sealed class Registered
        {
            internal Action build;
        }

        static readonly Dictionary<string, Registered> s_Registered = new Dictionary<string, Registered>();
        static readonly List<KeyValuePair<string, AsyncOperation>> s_Pending = new List<KeyValuePair<string, AsyncOperation>>();

        public static Scene GetActiveScene()
        {
            return new Scene(World.s_Active);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (sceneName == null || !s_Registered.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            s_Pending.Add(new KeyValuePair<string, AsyncOperation>(sceneName, op));
            return op;
        }

        // ---- player side ----
        internal static void Register(string name, Action build)
        {
            Registered r;
            if (!s_Registered.TryGetValue(name, out r))
            {
                r = new Registered();
                s_Registered[name] = r;
            }
            r.build = build;
        }

        internal static bool IsRegistered(string name)
        {
            return s_Registered.ContainsKey(name);
        }

        internal static void ClearPending()
        {
            s_Pending.Clear();
        }

        // Once a frame: loads advance to 0.9, then (when allowed) the scene is switched and the load is done.
        internal static void Advance()
        {
            foreach (KeyValuePair<string, AsyncOperation> e in s_Pending.ToArray())
            {
                AsyncOperation op = e.Value;
                // Each call adds a fixed 0.3, capped at 0.9 by Math.Min, so from 0 it takes three
                // calls to reach 0.9; Unity's progress follows the real loading work instead,
                // though its hold at 0.9 until allowSceneActivation is set matches this.
                if (op.progress < 0.9f)
                {
                    op.progress = Math.Min(0.9f, op.progress + 0.3f);
                    continue;
                }
                if (!op.allowSceneActivation)
                {
                    continue;
                }
                s_Pending.Remove(e);
                LoadNow(e.Key);
                op.progress = 1f;
                op.isDone = true;
            }
        }

        // Destroys the old scene's objects, builds the new scene and wakes its objects.
        internal static void LoadNow(string name)
        {
            Registered r = s_Registered[name];
            foreach (GameObject root in World.s_Active.roots.ToArray())
            {
                World.DestroyNow(root);
            }
            SceneData scene = new SceneData(name);
            World.s_Loading = scene;
            try
            {
                r.build();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
            finally
            {
                World.s_Loading = null;
            }
            World.s_Active = scene;
            scene.live = true;
            foreach (GameObject root in scene.roots.ToArray())
            {
                World.SyncTree(root);
            }
        }
    }
}
