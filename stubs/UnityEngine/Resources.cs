// Stand-in for the Unity engine's Resources: text assets are the data files under Resources/ next
// to the build output (.txt, .csv or .json); other assets are what the start registered under a
// path (Engine.RegisterResource).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        internal static Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static Dictionary<string, TextAsset> texts = new Dictionary<string, TextAsset>();
        static string[] textExtensions = { ".txt", ".csv", ".json" };

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        static Object Load(string path, Type type)
        {
            if (registered.TryGetValue(path, out Object asset) && asset && type.IsInstanceOfType(asset))
                return asset;
            if (!type.IsAssignableFrom(typeof(TextAsset)))
                return null;
            if (texts.TryGetValue(path, out TextAsset text))
                return text;
            foreach (string ext in textExtensions)
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file))
                {
                    text = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                    texts[path] = text;
                    return text;
                }
            }
            return null;
        }

        public static void UnloadUnusedAssets()
        {
        }
    }
}
