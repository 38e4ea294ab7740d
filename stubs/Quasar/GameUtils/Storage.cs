// Stand-in for the engine's storage (Quasar.GameUtils.Storage), config files
// (Quasar.GameUtils.Config) and profiles (Quasar.GameUtils.Player). Files go to a folder named
// after the game's container under the local application data folder (on Linux
// $XDG_DATA_HOME, else ~/.local/share); StorageManager.Root points it elsewhere.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Quasar.GameUtils.Storage;

namespace Quasar.GameUtils.Storage
{
    public class StorageManager
    {
        public static StorageManager Instance { get; private set; } = new StorageManager("Game");

        /// <summary>
        /// When set, the folder that holds every game's container folder.
        /// </summary>
        public static string Root { get; set; }

        readonly string container;

        StorageManager(string container)
        {
            this.container = container;
        }

        internal static void Reset(string container)
        {
            Instance = new StorageManager(container);
        }

        /// <summary>
        /// Off during play: the engine's own automatic saves wait; explicit saves still write.
        /// </summary>
        public bool SaveEnabled { get; set; } = true;

        public string Folder
        {
            get { return Path.Combine(Root ?? Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), container); }
        }

        public void Write(string file, string text)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, file), text);
        }

        /// <summary>
        /// The file's text, or null when it doesn't exist.
        /// </summary>
        public string Read(string file)
        {
            string path = Path.Combine(Folder, file);
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }
    }
}

namespace Quasar.GameUtils.Config
{
    public abstract class ConfigParameter
    {
        protected ConfigParameter(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public static ConfigParameter<float> CreateFloatParameter(string name, float defaultValue)
        {
            return new ConfigParameter<float>(name, defaultValue);
        }

        public static ConfigParameter<int> CreateIntParameter(string name, int defaultValue)
        {
            return new ConfigParameter<int>(name, defaultValue);
        }

        public static ConfigParameter<bool> CreateBoolParameter(string name, bool defaultValue)
        {
            return new ConfigParameter<bool>(name, defaultValue);
        }

        public static ConfigParameter<string> CreateStringParameter(string name, string defaultValue)
        {
            return new ConfigParameter<string>(name, defaultValue);
        }

        internal abstract string Text { get; set; }
        internal abstract void SetDefault();
    }

    public class ConfigParameter<T> : ConfigParameter
    {
        readonly T defaultValue;

        public ConfigParameter(string name, T defaultValue)
            : base(name)
        {
            this.defaultValue = defaultValue;
            Value = defaultValue;
        }

        public T Value { get; set; }

        internal override string Text
        {
            get { return Convert.ToString(Value, CultureInfo.InvariantCulture); }
            set { Value = (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture); }
        }

        internal override void SetDefault()
        {
            Value = defaultValue;
        }
    }

    public class ConfigSection
    {
        readonly List<ConfigParameter> items = new List<ConfigParameter>();

        public ConfigSection(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        internal List<ConfigParameter> Items
        {
            get { return items; }
        }

        public void AddItem(ConfigParameter item)
        {
            items.Add(item);
        }

        public ConfigParameter<T> GetItem<T>(string name)
        {
            return (ConfigParameter<T>)items.Find(i => i.Name == name);
        }
    }

    /// <summary>
    /// An XML file of sections of parameters in the storage folder. Save gathers the live values
    /// first; Load starts from the defaults, reads the file if there is one, then applies.
    /// </summary>
    public abstract class ConfigFile
    {
        readonly List<ConfigSection> sections = new List<ConfigSection>();
        readonly string fileName;
        readonly string rootName;

        protected ConfigFile(string fileName, string rootName)
        {
            this.fileName = fileName;
            this.rootName = rootName;
        }

        public void AddItem(ConfigSection section)
        {
            sections.Add(section);
        }

        public ConfigSection GetSectionItem(string name)
        {
            return sections.Find(s => s.Name == name);
        }

        protected virtual void Gather()
        {
        }

        protected virtual void Apply()
        {
        }

        public void Save()
        {
            Gather();
            XElement root = new XElement(rootName);
            foreach (ConfigSection section in sections)
            {
                XElement xs = new XElement(section.Name);
                foreach (ConfigParameter p in section.Items)
                    xs.Add(new XElement(p.Name, p.Text));
                root.Add(xs);
            }
            StorageManager.Instance.Write(fileName, root.ToString());
        }

        public void Load()
        {
            foreach (ConfigSection section in sections)
                foreach (ConfigParameter p in section.Items)
                    p.SetDefault();
            string text = StorageManager.Instance.Read(fileName);
            if (text != null)
            {
                XElement root = XDocument.Parse(text).Root;
                foreach (ConfigSection section in sections)
                {
                    XElement xs = root.Element(section.Name);
                    if (xs == null)
                        continue;
                    foreach (ConfigParameter p in section.Items)
                    {
                        XElement xp = xs.Element(p.Name);
                        if (xp != null)
                            p.Text = xp.Value;
                    }
                }
            }
            Apply();
        }
    }
}

namespace Quasar.GameUtils.Player
{
    public static class Player
    {
        static SignedInGamer Gamer(PlayerIndex index)
        {
            foreach (SignedInGamer g in Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers)
                if (g.PlayerIndex == index)
                    return g;
            return null;
        }

        public static bool IsSignedIn(PlayerIndex index)
        {
            return Gamer(index) != null;
        }

        /// <summary>
        /// The gamertag of the pad's profile; "Player N" for a pad with none.
        /// </summary>
        public static string GetPlayerName(PlayerIndex index)
        {
            SignedInGamer g = Gamer(index);
            return g != null ? g.Gamertag : "Player " + ((int)index + 1);
        }
    }
}
