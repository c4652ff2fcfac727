// Stand-in for Unity (UnityEngine): Resources, AssetBundle, the asset types (textures, sprites,
// audio, text), AudioSource, Physics2D with BoxCollider2D, and an animation-event component.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
        public Texture2D texture;
    }

    public class AudioClip : Object
    {
    }

    public class TextAsset : Object
    {
        public string text;
    }

    /// <summary>A sound source; nothing sounds (that is a device), but its state is kept.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        [NonSerialized] private bool playing;

        public bool isPlaying => playing;

        /// <summary>
        /// isPlaying stays true until Stop even without loop, whereas Unity's turns false when a
        /// non-looping clip ends.
        /// </summary>
        public void Play() => playing = clip != null;
        public void Stop() => playing = false;

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
            if (oneShot == null)
            {
                Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
            }
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path) => Load(path, typeof(Object));

        /// <summary>Loads a file below Resources/ by its path without extension; a missing path gives null.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir))
            {
                return null;
            }
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f))
            {
                if (!cache.TryGetValue(file, out Object asset) || asset == null)
                {
                    asset = AssetFile.Read(file, File.ReadAllBytes(file));
                    if (asset != null && !(asset is Sprite))
                    {
                        cache[file] = asset;
                    }
                }
                // Each Sprite request builds a new Sprite object, so two loads of one path give
                // different Sprites; Unity returns the same loaded asset.
                asset = AssetFile.As(asset, systemTypeInstance);
                if (asset != null)
                {
                    return asset;
                }
            }
            return null;
        }

        /// <summary>Every loaded object of the type, scene objects and loaded assets, inactive ones too.</summary>
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            // Only GameObjects and components are gathered, so loaded textures, clips and text
            // assets are left out, though Unity's version returns loaded assets of every type.
            var found = new List<Object>();
            foreach (GameObject root in Engine.Roots.ToArray().Concat(cache.Values.OfType<GameObject>()))
            {
                foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
                {
                    found.AddRange(type == typeof(GameObject) ? new Object[] { t.gameObject } : t.gameObject.components.Where(type.IsInstanceOfType));
                }
            }
            Array array = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++)
            {
                array.SetValue(found[i], i);
            }
            return (Object[])array;
        }
    }

    /// <summary>Turns a file's bytes into an asset by its extension.</summary>
    internal static class AssetFile
    {
        internal static Object Read(string fileName, byte[] bytes)
        {
            string name = Path.GetFileNameWithoutExtension(fileName);
            Object asset;
            switch (Path.GetExtension(fileName).ToLowerInvariant())
            {
                case ".png":
                case ".jpg":
                    asset = new Texture2D();
                    break;
                case ".wav":
                case ".ogg":
                    asset = new AudioClip();
                    break;
                case ".txt":
                case ".csv":
                    asset = new TextAsset { text = Encoding.UTF8.GetString(bytes) };
                    break;
                case ".asset":
                    asset = Layout.ReadAsset(Encoding.UTF8.GetString(bytes));
                    break;
                case ".prefab":
                    asset = Layout.Read(name, Encoding.UTF8.GetString(bytes));
                    break;
                default:
                    return null;
            }
            asset.name = name;
            return asset;
        }

        /// <summary>The asset as the asked type (a texture serves as a Sprite), or null.</summary>
        internal static Object As(Object asset, Type want)
        {
            if (asset is Texture2D tex && want == typeof(Sprite))
            {
                return new Sprite { name = tex.name, texture = tex };
            }
            return asset != null && want.IsInstanceOfType(asset) ? asset : null;
        }
    }

    /// <summary>An add-on bundle: a zip of asset files in the formats Resources reads.</summary>
    public class AssetBundle : Object
    {
        private readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();
        private readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static AssetBundle LoadFromFile(string path)
        {
            var bundle = new AssetBundle { name = Path.GetFileName(path) };
            using (ZipArchive zip = ZipFile.OpenRead(path))
            {
                foreach (ZipArchiveEntry entry in zip.Entries.Where(e => e.Name.Length > 0))
                {
                    using var stream = new MemoryStream();
                    entry.Open().CopyTo(stream);
                    bundle.entries[entry.Name] = stream.ToArray();
                }
            }
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;

        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));

        /// <summary>Finds an entry by its name with or without its extension.</summary>
        public Object LoadAsset(string name, Type type)
        {
            string key = entries.Keys.FirstOrDefault(k => k == name) ?? entries.Keys.FirstOrDefault(k => Path.GetFileNameWithoutExtension(k) == name);
            if (key == null)
            {
                return null;
            }
            if (!loaded.TryGetValue(key, out Object asset))
            {
                loaded[key] = asset = AssetFile.Read(key, entries[key]);
            }
            return AssetFile.As(asset, type);
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public static class Physics2D
    {
        /// <summary>
        /// The nearest enabled BoxCollider2D the ray enters within the distance, leaving out the
        /// colliders that hold the origin.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            var hit = new RaycastHit2D();
            float best = float.MaxValue;
            // Only BoxCollider2D shapes are tested, while Unity's raycast hits every Collider2D
            // type.
            foreach (BoxCollider2D box in Engine.LiveObjects<BoxCollider2D>().Where(b => b.isActiveAndEnabled))
            {
                Vector3 p = box.transform.position;
                // Rotation and scale of the transform are not applied to the box, unlike Unity's
                // BoxCollider2D.
                float cx = p.x + box.offset.x, cy = p.y + box.offset.y, hx = box.size.x / 2, hy = box.size.y / 2;
                // Unity by default (queriesStartInColliders) does report a collider that holds the
                // origin, at distance zero; this stub skips it.
                if (Math.Abs(origin.x - cx) < hx && Math.Abs(origin.y - cy) < hy)
                {
                    continue;
                }
                if (Enter(origin.x, direction.x, cx - hx, cx + hx, origin.y, direction.y, cy - hy, cy + hy, out float t) && t <= distance && t < best)
                {
                    best = t;
                    hit.collider = box;
                }
            }
            return hit;
        }

        private static bool Enter(float ox, float dx, float minX, float maxX, float oy, float dy, float minY, float maxY, out float t)
        {
            float len = (float)Math.Sqrt(dx * dx + dy * dy);
            dx /= len;
            dy /= len;
            t = 0;
            float tMin = 0, tMax = float.MaxValue;
            if (!Slab(ox, dx, minX, maxX, ref tMin, ref tMax) || !Slab(oy, dy, minY, maxY, ref tMin, ref tMax))
            {
                return false;
            }
            t = tMin;
            return true;
        }

        private static bool Slab(float o, float d, float min, float max, ref float tMin, ref float tMax)
        {
            if (Math.Abs(d) < 1e-9f)
            {
                return o >= min && o <= max;
            }
            float t1 = (min - o) / d, t2 = (max - o) / d;
            tMin = Math.Max(tMin, Math.Min(t1, t2));
            tMax = Math.Min(tMax, Math.Max(t1, t2));
            return tMin <= tMax;
        }
    }

    /// <summary>
    /// Stands in for an animation clip with one animation event: after eventTime seconds of play
    /// it calls the method named by functionName on its object, as Unity's animation events do.
    /// </summary>
    public class Animation : MonoBehaviour
    {
        public float eventTime;
        public string functionName;
        [NonSerialized] private float played;

        private void Update()
        {
            float before = played;
            played += Time.deltaTime;
            if (before < eventTime && played >= eventTime)
            {
                SendMessage(functionName);
            }
        }
    }
}
