// Stand-in for the Unity engine's Resources and TextAsset: loads files from the Resources folder of the build output
// (.txt/.xml as TextAsset, .png as a blank Texture2D placeholder); null when missing.
using System;
using System.IO;

namespace UnityEngine
{
    public sealed class TextAsset : Object
    {
        internal string m_text;

        public string text { get { return m_text; } }
    }

    public static class Resources
    {
        static readonly string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string full = Path.Combine(Root, path);
            string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir))
            {
                if (!string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase)) continue;
                string ext = Path.GetExtension(file).ToLowerInvariant();
                Object asset = null;
                // Only .txt and .xml become TextAsset here. Unity also imports other text formats,
                // such as .json and .bytes, as TextAsset.
                if (ext == ".txt" || ext == ".xml") asset = new TextAsset { m_text = File.ReadAllText(file) };
                else if (ext == ".png") asset = new Texture2D();
                if (asset == null || !systemTypeInstance.IsInstanceOfType(asset)) continue;
                asset.name = Path.GetFileNameWithoutExtension(file);
                return asset;
            }
            return null;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
        }
    }
}
