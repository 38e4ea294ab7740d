// Stand-in for the engine's content manager: data files (XML) are read from the Content folder
// beside the program; art is not shipped, so any art name gives a blank placeholder (null for
// textures, shaders, sounds and songs, which need a device to exist).
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Quasar.ContentPipeline;

namespace Quasar.ContentPipeline
{
    /// <summary>
    /// The text of an XML content file.
    /// </summary>
    public class XmlSource
    {
        public XmlSource(string xmlCode)
        {
            XmlCode = xmlCode;
        }

        public string XmlCode { get; private set; }
    }

    /// <summary>
    /// Assets by name; a name never loaded is made by the factory (a blank placeholder).
    /// </summary>
    public class AssetMap<T>
    {
        readonly Dictionary<string, T> assets = new Dictionary<string, T>();
        readonly Func<string, T> factory;

        public AssetMap(Func<string, T> factory)
        {
            this.factory = factory;
        }

        public T this[string name]
        {
            get
            {
                T asset;
                if (!assets.TryGetValue(name, out asset))
                {
                    asset = factory(name);
                    assets[name] = asset;
                }
                return asset;
            }
        }
    }

    public class ContentManager
    {
        public ContentManager()
        {
            RootDirectory = Path.Combine(AppContext.BaseDirectory, "Content");
        }

        public string RootDirectory { get; set; }

        /// <summary>
        /// Reads XmlSource from "name.xml" under the root; every other asset type is art and
        /// comes back as a blank placeholder.
        /// </summary>
        public T Load<T>(string name)
        {
            if (typeof(T) == typeof(XmlSource))
                return (T)(object)new XmlSource(File.ReadAllText(Path.Combine(RootDirectory, name + ".xml")));
            return default(T);
        }
    }
}

namespace Quasar.Textures
{
    public static class TextureManager
    {
        public static AssetMap<Texture2D> Textures { get; } = new AssetMap<Texture2D>(name => null);

        public static Texture2D LoadTexture(string name)
        {
            return Textures[name];
        }

        public static Texture2D LoadTexture(string name, bool mipMaps)
        {
            return Textures[name];
        }
    }
}

namespace Quasar.Shaders
{
    public static class ShaderManager
    {
        public static AssetMap<Effect> Shaders { get; } = new AssetMap<Effect>(name => null);
    }
}
