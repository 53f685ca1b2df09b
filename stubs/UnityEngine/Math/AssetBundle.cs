// Stand-in for Unity's UnityEngine.AssetBundle (not the real engine): a loaded bundle file holds no
// assets here; loading and unloading are only tracked.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return Add(Path.GetFileName(path));
        }

        static AssetBundle Add(string name)
        {
            AssetBundle b = new AssetBundle();
            b.name = name;
            lock (loaded)
            {
                loaded.Add(b);
            }
            return b;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return null;
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            lock (loaded)
            {
                loaded.Clear();
            }
        }
    }
}
