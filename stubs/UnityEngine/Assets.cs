// Stand-in for the engine's assets: Resources reads the build's Resources folder (a .prefab is a
// prefab in the stand-in's format, .json or .txt a TextAsset, .wav an AudioClip); Sprite with its
// mesh; AudioSource, which plays nothing, as there is no sound device.
using System;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public class Sprite : Object
    {
        public Vector2[] vertices;
        public ushort[] triangles;
        public Vector2[] uv;
        public Bounds bounds;
    }

    public class ResourceRequest
    {
        public Object asset;

        public bool isDone
        {
            get { return true; }
        }
    }

    public static class Resources
    {
        /// <summary>
        /// path has no extension, such as "AssetBundles/UI/ui_settings"; null when no file fits.
        /// </summary>
        public static Object Load(string path)
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var folder = new DirectoryInfo(Path.GetDirectoryName(file));
            var found = folder.Exists ? folder.GetFiles(Path.GetFileName(file) + ".*").FirstOrDefault() : null;
            return found == null ? null : FromFile(found.Name, File.ReadAllBytes(found.FullName));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return new ResourceRequest { asset = Load(path) };
        }

        /// <summary>
        /// Nothing is held by the stand-in beyond what the scripts keep.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }

        internal static Object FromFile(string fileName, byte[] data)
        {
            var name = Path.GetFileNameWithoutExtension(fileName);
            switch (Path.GetExtension(fileName))
            {
                case ".prefab":
                    return new GameObject(name, false, JToken.Parse(Encoding.UTF8.GetString(data)));
                case ".wav":
                    return new AudioClip { name = name };
                default:
                    return new TextAsset { name = name, text = Encoding.UTF8.GetString(data) };
            }
        }
    }
}
