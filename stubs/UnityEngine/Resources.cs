// Stand-in for the Unity engine's Resources and TextAsset: assets loaded by path (no extension)
// from the Resources folder beside the program; .txt gives a TextAsset, .prefab a blank
// GameObject template, images a Texture2D and sounds an AudioClip, each named after its file.
using System;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return (T)_Load(path, typeof(T));
        }

        private static Object _Load(string path, Type type)
        {
            string fullPath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string folder = Path.GetDirectoryName(fullPath);
            string name = Path.GetFileName(fullPath);
            if (!Directory.Exists(folder))
            {
                return null;
            }
            foreach (var file in Directory.GetFiles(folder, name + ".*"))
            {
                if (Path.GetFileNameWithoutExtension(file) != name)
                {
                    continue;
                }
                var asset = _Create(file, name);
                if (asset != null && type.IsInstanceOfType(asset))
                {
                    return asset;
                }
            }
            return null;
        }

        private static Object _Create(string file, string name)
        {
            Object asset;
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                // Only .txt becomes a TextAsset in this stub, unlike Unity, which also loads
                // .json, .xml, .bytes and other text files as one.
                case ".txt":
                    asset = new TextAsset(File.ReadAllText(file));
                    break;
                case ".prefab":
                    return new GameObject(name, false);
                case ".png":
                case ".jpg":
                    // The image file's contents are not read here, unlike Unity, which loads its
                    // pixels.
                    asset = new Texture2D();
                    break;
                case ".wav":
                case ".ogg":
                case ".mp3":
                    asset = new AudioClip();
                    break;
                default:
                    return null;
            }
            asset.name = name;
            return asset;
        }
    }
}
