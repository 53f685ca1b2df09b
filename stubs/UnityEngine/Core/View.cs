// Stand-in only (no such class in Unity): builds objects from a plain-text view, the stand-in's form of
// prefabs and scenes. One object a line, two more spaces of indent make a child; after the name come
// component type names and `active=false`, `tag=T`, `layer=N` or `Type.member=value` settings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class View
    {
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        // Builds live objects (in the scene being loaded, else the active one) and returns the first root.
        public static GameObject Parse(string text)
        {
            List<GameObject> roots = Build(text);
            foreach (GameObject root in roots)
            {
                World.AddRoot(root, World.SceneForNewObjects);
            }
            foreach (GameObject root in roots)
            {
                World.SyncTree(root);
            }
            return roots.Count > 0 ? roots[0] : null;
        }

        // Parses Resources/<resourcePath>.prefab into live objects.
        public static GameObject Load(string resourcePath)
        {
            string file = Path.Combine(Resources.Root, resourcePath + ".prefab");
            if (!File.Exists(file))
            {
                Debug.LogError("View not found: " + resourcePath);
                return null;
            }
            return Parse(File.ReadAllText(file));
        }

        // A template outside any scene (what Resources.Load gives for a prefab).
        internal static GameObject ParseAsset(string text)
        {
            List<GameObject> roots = Build(text);
            return roots.Count > 0 ? roots[0] : null;
        }

        static List<GameObject> Build(string text)
        {
            List<GameObject> roots = new List<GameObject>();
            List<KeyValuePair<int, GameObject>> stack = new List<KeyValuePair<int, GameObject>>();
            foreach (string raw in text.Replace("\r", "").Split('\n'))
            {
                string line = raw.TrimEnd();
                string body = line.TrimStart(' ');
                if (body.Length == 0 || body.StartsWith("#"))
                {
                    continue;
                }
                int indent = line.Length - body.Length;
                while (stack.Count > 0 && stack[stack.Count - 1].Key >= indent)
                {
                    stack.RemoveAt(stack.Count - 1);
                }
                Transform parent = stack.Count > 0 ? stack[stack.Count - 1].Value.transform : null;
                GameObject go = BuildObject(body, parent);
                if (parent == null)
                {
                    roots.Add(go);
                }
                stack.Add(new KeyValuePair<int, GameObject>(indent, go));
            }
            return roots;
        }

        static GameObject BuildObject(string body, Transform parent)
        {
            List<string> tokens = new List<string>();
            List<int> eq = new List<int>();
            Tokenize(body, tokens, eq);
            List<Type> types = new List<Type>();
            bool rect = parent is RectTransform;
            for (int i = 1; i < tokens.Count; i++)
            {
                if (eq[i] >= 0)
                {
                    continue;
                }
                Type t = ResolveType(tokens[i]);
                if (t == null)
                {
                    Debug.LogError("View: unknown component type '" + tokens[i] + "' on " + tokens[0]);
                    continue;
                }
                types.Add(t);
                rect |= t == typeof(RectTransform) || IsUI(t);
            }
            GameObject go = new GameObject(tokens[0], rect);
            if (parent != null)
            {
                go.transform.m_Parent = parent;
                parent.m_Children.Add(go.transform);
            }
            foreach (Type t in types)
            {
                if (!typeof(Transform).IsAssignableFrom(t))
                {
                    World.AddComponent(go, t);
                }
            }
            for (int i = 1; i < tokens.Count; i++)
            {
                if (eq[i] < 0)
                {
                    continue;
                }
                string key = tokens[i].Substring(0, eq[i]);
                string value = tokens[i].Substring(eq[i] + 1);
                try
                {
                    Apply(go, key, value);
                }
                catch (Exception e)
                {
                    Debug.LogError("View: cannot set " + key + "=" + value + " on " + tokens[0] + ": " + e.Message);
                }
            }
            return go;
        }

        static void Apply(GameObject go, string key, string value)
        {
            switch (key)
            {
                case "active":
                    go.m_ActiveSelf = bool.Parse(value);
                    return;
                case "tag":
                    go.tag = value;
                    return;
                case "layer":
                    go.layer = int.Parse(value, CultureInfo.InvariantCulture);
                    return;
            }
            int dot = key.IndexOf('.');
            if (dot < 0)
            {
                throw new ArgumentException("unknown setting");
            }
            string typeName = key.Substring(0, dot);
            object target = null;
            foreach (Component c in go.m_Components)
            {
                for (Type t = c.GetType(); t != null && target == null; t = t.BaseType)
                {
                    if (t.Name == typeName)
                    {
                        target = c;
                    }
                }
            }
            if (target == null)
            {
                Type t = ResolveType(typeName);
                if (t == null)
                {
                    throw new ArgumentException("unknown type " + typeName);
                }
                target = World.AddComponent(go, t);
            }
            if (!SetMember(target, key.Substring(dot + 1), value))
            {
                throw new ArgumentException("no such member");
            }
        }

        // Sets a field or property (any access, base types too) from text; false if there is none.
        internal static bool SetMember(object target, string member, object value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(member, flags);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(target, Convert(value, p.PropertyType));
                    return true;
                }
                FieldInfo f = t.GetField(member, flags) ?? t.GetField("<" + member + ">k__BackingField", flags);
                if (f != null)
                {
                    f.SetValue(target, Convert(value, f.FieldType));
                    return true;
                }
            }
            return false;
        }

        static object Convert(object value, Type type)
        {
            string s = value as string;
            return s != null ? ConvertValue(s, type) : value;
        }

        internal static object ConvertValue(string s, Type type)
        {
            if (type == typeof(string) || type == typeof(object))
            {
                return s;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, s, true);
            }
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color))
            {
                string[] parts = s.Split(',');
                float[] v = new float[4] { 0f, 0f, 0f, 1f };
                for (int i = 0; i < parts.Length && i < 4; i++)
                {
                    v[i] = float.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
                }
                if (type == typeof(Vector2))
                {
                    return new Vector2(v[0], v[1]);
                }
                if (type == typeof(Vector3))
                {
                    return new Vector3(v[0], v[1], v[2]);
                }
                return new Color(v[0], v[1], v[2], v[3]);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return Resources.Load(s, type);
            }
            return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
        }

        static bool IsUI(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                if (t.Namespace == "UnityEngine.UI")
                {
                    return true;
                }
            }
            return false;
        }

        // A component type by simple name: the engine's own types first, then every loaded assembly.
        internal static Type ResolveType(string name)
        {
            Type found;
            if (s_Types.TryGetValue(name, out found))
            {
                return found;
            }
            found = Search(typeof(Object).Assembly, name);
            if (found == null)
            {
                try
                {
                    Assembly.Load("Assembly-CSharp");
                }
                catch (Exception)
                {
                }
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (a != typeof(Object).Assembly && !a.IsDynamic)
                    {
                        found = Search(a, name);
                        if (found != null)
                        {
                            break;
                        }
                    }
                }
            }
            if (found != null)
            {
                s_Types[name] = found;
            }
            return found;
        }

        static Type Search(Assembly a, string name)
        {
            Type[] types;
            try
            {
                types = a.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types;
            }
            foreach (Type t in types)
            {
                if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
                {
                    return t;
                }
            }
            return null;
        }

        // Splits on spaces outside "..." quotes (quotes removed, \" kept as a quote); eq gets the index of
        // the first '=' outside quotes in each token, or -1.
        static void Tokenize(string s, List<string> tokens, List<int> eq)
        {
            StringBuilder sb = new StringBuilder();
            bool quoted = false;
            bool any = false;
            int eqAt = -1;
            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                if (quoted && ch == '\\' && i + 1 < s.Length && s[i + 1] == '"')
                {
                    sb.Append('"');
                    i++;
                }
                else if (ch == '"')
                {
                    quoted = !quoted;
                    any = true;
                }
                else if (!quoted && (ch == ' ' || ch == '\t'))
                {
                    if (any || sb.Length > 0)
                    {
                        tokens.Add(sb.ToString());
                        eq.Add(eqAt);
                    }
                    sb.Clear();
                    any = false;
                    eqAt = -1;
                }
                else
                {
                    if (!quoted && ch == '=' && eqAt < 0)
                    {
                        eqAt = sb.Length;
                    }
                    sb.Append(ch);
                }
            }
            if (any || sb.Length > 0)
            {
                tokens.Add(sb.ToString());
                eq.Add(eqAt);
            }
        }
    }
}
