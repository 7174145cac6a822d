// Stand-in for Unity's engine (UnityEngine): Resources. Text files come from Resources/ beside the program; art and prefabs no file holds come back as blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] s_TextExtensions = { ".json", ".txt", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml" };
        private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        private static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();

        private static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void ClearCache()
        {
            foreach (GameObject p in s_Prefabs.Values) Engine.MarkDestroyed(p);
            s_Cache.Clear();
            s_Prefabs.Clear();
        }

        private static string FindFile(string path)
        {
            foreach (string ext in s_TextExtensions)
            {
                string f = Path.Combine(Root, path + ext);
                if (File.Exists(f)) return f;
            }
            return null;
        }

        private static string NameOf(string path) => Path.GetFileName(path.TrimEnd('/'));


        /// <summary>
        /// TextAsset: Resources/&lt;path&gt;.json/.txt/.bytes/..., else null. ScriptableObject: a blank instance,
        /// overwritten from &lt;path&gt;.json when that file exists. GameObject or a component type: one placeholder
        /// prefab per path (outside any scene, never updated; Instantiate clones it), given the component and
        /// filled by Engine.FillPlaceholders. Other asset types: a blank asset named after the file.
        /// </summary>
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        private static Object Load(string path, Type t)
        {
            string key = path + "|" + t.FullName;
            if (s_Cache.TryGetValue(key, out Object cached) && cached) return cached;
            Object result = null;
            string file = FindFile(path);
            if (t.IsAssignableFrom(typeof(TextAsset)) && file != null)
            {
                result = new TextAsset(File.ReadAllBytes(file));
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract)
            {
                var so = ScriptableObject.CreateInstance(t);
                if (file != null) JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                result = so;
            }
            else if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                result = Prefab(path, t);
            }
            else if (t != typeof(TextAsset))
            {
                result = Engine.CreateBlankAsset(t);
            }
            if (result == null) return null;
            result.name = NameOf(path);
            if (!(result is Component)) s_Cache[key] = result;
            return result;
        }

        private static Object Prefab(string path, Type t)
        {
            if (!s_Prefabs.TryGetValue(path, out GameObject prefab) || !prefab)
            {
                prefab = new GameObject(NameOf(path), true, true);
                s_Prefabs[path] = prefab;
            }
            if (t == typeof(GameObject)) return prefab;
            Component c = prefab.GetComponent(t);
            if (c == null)
            {
                if (t.IsAbstract) return null;
                c = prefab.AddComponent(t);
                Engine.FillPlaceholders(prefab);
            }
            return c;
        }
    }
}
