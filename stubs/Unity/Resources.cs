// Stand-in for the Unity engine (not rebuilt here): Resources.Load (sprites from Resources/*.png beside the program, prefabs registered by the example).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        // A Sprite when Resources/<path>.png exists (the same object each time); the GameObject prefab registered for path; else null.
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject))
            {
                return Engine.Prefab(path) as T;
            }
            if (typeof(T) == typeof(Sprite))
            {
                if (!Engine.Loaded.TryGetValue(path, out Object sprite)
                    && File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png")))
                {
                    sprite = new Sprite { name = Path.GetFileName(path) };
                    Engine.Loaded[path] = sprite;
                }
                return sprite as T;
            }
            return null;
        }
    }
}
