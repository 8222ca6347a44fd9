// Stand-in for Unity's UnityEngine.Resources (engine not available here): settings assets (JSON) and text assets
// from the game's Resources folder, prefabs the host registered, and a blank placeholder for missing art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html" };

        /// <summary>Folder holding the game's Resources (copied beside the build).</summary>
        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            if (path == null) return null;
            path = path.Replace('\\', '/').Trim('/');
            if (cache.TryGetValue((path, type), out var hit) && hit) return hit;
            var loaded = LoadUncached(path, type);
            if (loaded != null) cache[(path, type)] = loaded;
            return loaded;
        }

        static Object LoadUncached(string path, Type type)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(Object) || type.IsInterface)
            {
                var prefab = Engine.LoadPrefab(path);
                if (prefab != null) return type == typeof(GameObject) || type == typeof(Object) ? prefab : prefab.GetComponent(type);
                if (type == typeof(Object) && ArtFile(path) is string art) return LoadArt(art, path);
                if (type == typeof(Object) && TextFile(path) != null) return LoadText(path);
                // A missing prefab yields a cube placeholder model here. Unity's Resources.Load
                // returns null for a path it cannot find.
                if (type == typeof(GameObject) || type == typeof(Object)) return PlaceholderModel(path);
                return null;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var file = Path.Combine(Root, path + ".json");
                if (!File.Exists(file)) return null;
                var so = ScriptableObject.CreateInstance(type);
                so.name = Path.GetFileName(path);
                cache[(path, type)] = so;
                JsonUtility.FillAsset(File.ReadAllText(file), so);
                return so;
            }
            if (type == typeof(TextAsset)) return LoadText(path);
            if (ArtFile(path) is string artFile && LoadArt(artFile, path) is Object fromFile && type.IsInstanceOfType(fromFile)) return fromFile;
            if (type == typeof(Sprite) && ArtFile(path) is string image && LoadArt(image, path) is Texture2D tex)
                return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            // Most concrete asset types with no file become blank named objects here, where Unity
            // would return null.
            return Placeholder(path, type);
        }

        static string TextFile(string path) => textExtensions.Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);

        static readonly string[] audioExtensions = { ".wav", ".ogg", ".mp3" }, imageExtensions = { ".png", ".jpg" };

        /// <summary>An audio or image file in Resources: its extension tells the asset's type, as in Unity.</summary>
        static string ArtFile(string path) => audioExtensions.Concat(imageExtensions).Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);

        static Object LoadArt(string file, string path)
        {
            var bytes = File.ReadAllBytes(file);
            var name = Path.GetFileName(path);
            if (audioExtensions.Contains(Path.GetExtension(file))) return AudioClip.FromBytes(name, bytes, AudioType.UNKNOWN);
            var tex = new Texture2D(2, 2) { name = name };
            return tex.LoadImage(bytes) ? tex : null;
        }

        static TextAsset LoadText(string path)
        {
            var file = TextFile(path);
            return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
        }

        static GameObject PlaceholderModel(string path) => Engine.BuildAsset(() =>
        {
            var go = new GameObject(Path.GetFileName(path));
            go.AddComponent<MeshFilter>().sharedMesh = Mesh.Primitive(PrimitiveType.Cube);
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = Path.GetFileName(path) };
            return go;
        });

        /// <summary>Missing art (texture, sprite, material, clip, font...) is a blank object named after its path.</summary>
        static Object Placeholder(string path, Type type)
        {
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            var name = Path.GetFileName(path);
            if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(4, 4) { name = name }, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(4, 4) { name = name };
            if (type == typeof(Material)) return new Material(Shader.Find("Standard")) { name = name };
            if (type == typeof(AudioClip)) return AudioClip.Create(name, 44100, 1, 44100, false);
            if (type == typeof(Mesh)) return Mesh.Primitive(PrimitiveType.Cube);
            var obj = (Object)Activator.CreateInstance(type, true);
            obj.name = name;
            return obj;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type type)
        {
            var dir = Path.Combine(Root, path);
            var names = Directory.Exists(dir) ? Directory.GetFiles(dir).Select(Path.GetFileNameWithoutExtension).Distinct() : Enumerable.Empty<string>();
            return names.Select(n => Load(path.TrimEnd('/') + "/" + n, type)).Where(o => o != null).ToArray();
        }

        /// <summary>
        /// The operation is finished at once and frees nothing. Unity unloads assets that nothing
        /// references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.MarkDone(); return op; }

        internal static void Reset() => cache.Clear();
    }
}
