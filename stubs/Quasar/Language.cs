// Stand-in for the engine's texts (Quasar.Language): one file per language,
// Content/Languages/<Language>.xml, holding <Text key="...">text</Text> entries.
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Quasar.Global;

namespace Quasar.Language
{
    public class TextCollection
    {
        Dictionary<string, string> texts;
        string loaded;

        /// <summary>
        /// The text of a key in the current language; a missing key reads as itself.
        /// </summary>
        public string this[string key]
        {
            get
            {
                if (loaded != LanguageManager.Language)
                    Load();
                string text;
                return texts.TryGetValue(key, out text) ? text : key;
            }
        }

        void Load()
        {
            loaded = LanguageManager.Language;
            texts = new Dictionary<string, string>();
            string path = Path.Combine(Engine.ContentManager.RootDirectory, "Languages", loaded + ".xml");
            if (!File.Exists(path))
                return;
            foreach (XElement xe in XDocument.Load(path).Root.Elements("Text"))
                texts[xe.GetXMLAttribute("key")] = xe.Value;
        }
    }

    public static class LanguageManager
    {
        public static string Language { get; set; } = "English";

        public static TextCollection Texts { get; } = new TextCollection();
    }

    public static class LanguageExtender
    {
        public static string Translate(this string key)
        {
            return LanguageManager.Texts[key];
        }
    }
}
