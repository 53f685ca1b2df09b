// Stand-in for Unity's UnityEngine.Resources (not the real engine): loads from the Resources folder beside
// the build: .prefab views (templates outside any scene), .png/.jpg as Texture2D or Sprite (blank, real
// size), .mat (`color=r,g,b,a`) as Material, .mp4 as VideoClip. Loaded assets are cached, as Unity's are.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            string full = Path.Combine(Root, path);
            string dir = Path.GetDirectoryName(full);
            string file = Path.GetFileName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            List<string> candidates = new List<string>();
            foreach (string f in Directory.GetFiles(dir))
            {
                if (Path.GetFileNameWithoutExtension(f) == file)
                {
                    candidates.Add(f);
                }
            }
            candidates.Sort(StringComparer.Ordinal);
            foreach (string f in candidates)
            {
                Object o = LoadFile(f, systemTypeInstance);
                if (o != null)
                {
                    return o;
                }
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in LoadAll(path, typeof(T)))
            {
                list.Add((T)o);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Only the files directly inside the folder named by path are read, so a path that names
        /// one file gives an empty array in this stub, whereas Unity's LoadAll on a file returns
        /// that asset's objects, such as the sprites sliced from one texture.
        /// </summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> list = new List<Object>();
            string dir = Path.Combine(Root, path);
            if (Directory.Exists(dir))
            {
                string[] files = Directory.GetFiles(dir);
                Array.Sort(files, StringComparer.Ordinal);
                foreach (string f in files)
                {
                    Object o = LoadFile(f, systemTypeInstance);
                    if (o != null)
                    {
                        list.Add(o);
                    }
                }
            }
            return list.ToArray();
        }

        static Object LoadFile(string file, Type type)
        {
            string key = file + "|" + type.FullName;
            Object cached;
            if (s_Cache.TryGetValue(key, out cached) && !Object.IsNull(cached))
            {
                return cached;
            }
            Object o = Read(file, type);
            if (o != null && !type.IsInstanceOfType(o))
            {
                o = null;
            }
            if (o != null)
            {
                s_Cache[key] = o;
            }
            return o;
        }

        static Object Read(string file, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".prefab":
                    return View.ParseAsset(File.ReadAllText(file));
                case ".png":
                case ".jpg":
                    Texture2D tex = new Texture2D(2, 2);
                    tex.LoadImage(File.ReadAllBytes(file));
                    tex.name = name;
                    if (type == typeof(Sprite))
                    {
                        Sprite s = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), 100f);
                        s.name = name;
                        return s;
                    }
                    return tex;
                case ".mat":
                    Material m = new Material((Shader)null);
                    m.name = name;
                    foreach (string line in File.ReadAllLines(file))
                    {
                        string[] kv = line.Split(new char[] { '=' }, 2);
                        if (kv.Length == 2 && kv[0].Trim() == "color")
                        {
                            m.color = (Color)View.ConvertValue(kv[1].Trim(), typeof(Color));
                        }
                    }
                    return m;
                case ".mp4":
                    Type clipType = typeof(Object).Assembly.GetType("UnityEngine.Video.VideoClip");
                    if (clipType == null)
                    {
                        return null;
                    }
                    Object clip = (Object)Activator.CreateInstance(clipType, true);
                    clip.name = name;
                    View.SetMember(clip, "originalPath", file.Replace('\\', '/'));
                    return clip;
                // Any other extension gives null here, while Unity loads every asset type it
                // imports from a Resources folder.
                default:
                    return null;
            }
        }
    }
}
