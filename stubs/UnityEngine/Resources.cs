// Stand-in for the Unity engine's Resources. Assets are not shipped: a path with no file answers
// with a blank object of the type asked for, named after its last segment (a GameObject so made is
// a placeholder, see GameObject.cs). A GameObject path with a file Resources/<path>.prefab.txt is
// built from it (Prefab.cs). Loads of the same path answer the same object.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type type)
        {
            if (type == typeof(Object))
            {
                type = typeof(GameObject);
            }
            string key = type.FullName + ":" + path;
            if (!loaded.TryGetValue(key, out Object asset) || asset == null)
            {
                string name = path.Substring(path.LastIndexOf('/') + 1);
                if (type == typeof(GameObject))
                {
                    string file = Prefab.FilePath(path);
                    asset = File.Exists(file) ? Prefab.Build(file) : new GameObject(name, true, true);
                }
                else
                {
                    asset = (Object)Activator.CreateInstance(type, true);
                    asset.name = name;
                }
                loaded[key] = asset;
            }
            return asset;
        }
    }
}
