// Stand-in for the engine's awards and stats (Quasar.GameUtils.Awards, Quasar.GameUtils.Stats):
// definitions come from Content/Awards.xml and Content/Stats.xml; each profile's progress is
// kept in the storage folder (awards.xml, stats.xml). Unlocked awards show a notice.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Quasar.GameUtils.Sections;
using Quasar.GameUtils.Storage;
using Quasar.Global;
using Quasar.GUI;
using Quasar.Language;
using Quasar.Meshes.Text;
using Quasar.Scenes;

namespace Quasar.GameUtils
{
    /// <summary>
    /// Per-profile counters by key, loaded on first Update and saved to a file.
    /// </summary>
    public abstract class ProfileCounters
    {
        readonly string fileName;
        readonly Dictionary<string, Dictionary<string, uint>> profiles = new Dictionary<string, Dictionary<string, uint>>();
        readonly List<XElement> definitions = new List<XElement>();
        bool loaded;
        bool dirty;

        protected ProfileCounters(string fileName, string definitionsName)
        {
            this.fileName = fileName;
            string path = Path.Combine(Engine.ContentManager.RootDirectory, definitionsName + ".xml");
            if (File.Exists(path))
                definitions.AddRange(XDocument.Load(path).Root.Elements());
        }

        internal List<XElement> Definitions
        {
            get { return definitions; }
        }

        protected Dictionary<string, uint> Profile(PlayerIndex player)
        {
            Update();
            string name = GameUtils.Player.Player.GetPlayerName(player);
            Dictionary<string, uint> values;
            if (!profiles.TryGetValue(name, out values))
                profiles[name] = values = new Dictionary<string, uint>();
            return values;
        }

        internal uint Value(PlayerIndex player, string key)
        {
            uint value;
            return Profile(player).TryGetValue(key, out value) ? value : 0;
        }

        protected void Set(PlayerIndex player, string key, uint value)
        {
            Profile(player)[key] = value;
            dirty = true;
        }

        /// <summary>
        /// Loads the first time; later, saves what changed while saving is enabled.
        /// </summary>
        public void Update()
        {
            if (!loaded)
            {
                loaded = true;
                Load();
            }
            else if (dirty && StorageManager.Instance.SaveEnabled)
            {
                Save();
            }
        }

        public void Load()
        {
            loaded = true;
            profiles.Clear();
            string text = StorageManager.Instance.Read(fileName);
            if (text == null)
                return;
            foreach (XElement xp in XDocument.Parse(text).Root.Elements("Profile"))
            {
                Dictionary<string, uint> values = new Dictionary<string, uint>();
                foreach (XElement xv in xp.Elements("Value"))
                    values[xv.GetXMLAttribute("key")] = uint.Parse(xv.GetXMLAttribute("value"), CultureInfo.InvariantCulture);
                profiles[xp.GetXMLAttribute("name")] = values;
            }
        }

        public void Save()
        {
            XElement root = new XElement("Profiles");
            foreach (KeyValuePair<string, Dictionary<string, uint>> p in profiles)
            {
                XElement xp = new XElement("Profile", new XAttribute("name", p.Key));
                foreach (KeyValuePair<string, uint> v in p.Value)
                    xp.Add(new XElement("Value", new XAttribute("key", v.Key), new XAttribute("value", v.Value)));
                root.Add(xp);
            }
            StorageManager.Instance.Write(fileName, root.ToString());
            dirty = false;
        }
    }
}

namespace Quasar.GameUtils.Awards
{
    /// <summary>
    /// Awards by key (title, description, and target for progress awards). An award unlocks at
    /// once, or when its progress reaches its target; unlocking shows a notice.
    /// </summary>
    public class AwardManager : ProfileCounters
    {
        const string Unlocked = ".unlocked";

        static AwardManager instance;

        AwardManager()
            : base("awards.xml", "Awards")
        {
        }

        public static AwardManager Instance
        {
            get { return instance ?? (instance = new AwardManager()); }
        }

        internal static void Reset()
        {
            instance = null;
            AwardsScene.Reset();
        }

        internal static uint Target(XElement award)
        {
            return (uint)award.ParseXMLIntAttribute("target", 0);
        }

        XElement Definition(string key)
        {
            return Definitions.Find(d => d.GetXMLAttribute("key") == key);
        }

        public bool IsUnlocked(PlayerIndex player, string key)
        {
            return Value(player, key + Unlocked) != 0;
        }

        public void UnlockAward(PlayerIndex player, string key)
        {
            XElement award = Definition(key);
            if (award == null || IsUnlocked(player, key))
                return;
            Set(player, key + Unlocked, 1);
            AwardsScene.Instance.Notify(LanguageExtender.Translate("AWARD_UNLOCKED") + ": " + award.GetXMLAttribute("title"));
        }

        public void IncAwardProgress(PlayerIndex player, string key, uint amount)
        {
            XElement award = Definition(key);
            if (award == null || IsUnlocked(player, key))
                return;
            uint progress = Value(player, key) + amount;
            Set(player, key, progress);
            if (progress >= Target(award))
                UnlockAward(player, key);
        }
    }

    /// <summary>
    /// Shows notices (awards unlocked, scores sent) for four seconds each.
    /// </summary>
    public class AwardsScene : Scene2D
    {
        static AwardsScene instance;
        readonly Queue<KeyValuePair<string, long>> notices = new Queue<KeyValuePair<string, long>>();

        public static AwardsScene Instance
        {
            get { return instance ?? (instance = new AwardsScene()); }
        }

        internal static void Reset()
        {
            instance = null;
            AwardsSection.Reset();
        }

        public void Notify(string text)
        {
            notices.Enqueue(new KeyValuePair<string, long>(text, Timer.DefaultTimer.TotalTime));
        }

        public override void Update()
        {
            while (notices.Count > 0 && Timer.DefaultTimer.TotalTime - notices.Peek().Value > 4000)
                notices.Dequeue();
            base.Update();
        }

        internal override void Print(Screen screen)
        {
            foreach (KeyValuePair<string, long> notice in notices)
                screen.Line("* " + notice.Key);
        }
    }

    /// <summary>
    /// The extra section that shows the notices over every screen.
    /// </summary>
    public class AwardsSection : ExtraSection
    {
        static AwardsSection instance;

        AwardsSection()
            : base(Priority.High)
        {
        }

        public static AwardsSection Instance
        {
            get { return instance ?? (instance = new AwardsSection()); }
        }

        internal static void Reset()
        {
            instance = null;
        }

        protected override void initScenes()
        {
            AddScene(AwardsScene.Instance);
        }
    }
}

namespace Quasar.GameUtils.Stats
{
    public class StatsManager : ProfileCounters
    {
        static StatsManager instance;

        StatsManager()
            : base("stats.xml", "Stats")
        {
        }

        public static StatsManager Instance
        {
            get { return instance ?? (instance = new StatsManager()); }
        }

        internal static void Reset()
        {
            instance = null;
        }

        public void IncStatProgress(PlayerIndex player, string key, uint amount)
        {
            Set(player, key, Value(player, key) + amount);
        }
    }
}

namespace Quasar.GameUtils.Template.Controls
{
    using Quasar.GameUtils.Awards;
    using Quasar.GameUtils.Stats;

    public delegate bool AwardsBoolEvent();
    public delegate bool StatsBoolEvent();

    /// <summary>
    /// The definitions of a profile's counters, an item each, with the values of the player who
    /// opened it.
    /// </summary>
    public abstract class CountersControl<TCancel> : PagedControl<TCancel> where TCancel : Delegate
    {
        readonly ProfileCounters counters;
        protected readonly PlayerIndex player;

        protected CountersControl(int perPage, Layout layout, PlayerIndex player, ProfileCounters counters)
            : base(perPage, layout)
        {
            this.player = player;
            this.counters = counters;
        }

        protected override int Count
        {
            get { return counters.Definitions.Count; }
        }

        protected abstract IEnumerable<string> ItemLines(XElement definition, uint value);

        protected override IEnumerable<string> ItemLines(int index)
        {
            XElement definition = counters.Definitions[index];
            return ItemLines(definition, counters.Value(player, definition.GetXMLAttribute("key")));
        }
    }

    /// <summary>
    /// The awards of the player who opened it: title, description and state.
    /// </summary>
    public class Awards : CountersControl<AwardsBoolEvent>
    {
        public Awards(int perPage, Layout layout, PlayerIndex player)
            : base(perPage, layout, player, AwardManager.Instance)
        {
        }

        protected override IEnumerable<string> ItemLines(XElement award, uint value)
        {
            uint target = AwardManager.Target(award);
            string state = AwardManager.Instance.IsUnlocked(player, award.GetXMLAttribute("key")) ? LanguageExtender.Translate("UNLOCKED")
                : target > 0 ? value + " / " + target
                : LanguageExtender.Translate("LOCKED");
            return new[] { award.GetXMLAttribute("title") + ": " + state, "    " + award.GetXMLAttribute("description") };
        }
    }

    /// <summary>
    /// The stats of the player who opened it; a stat marked time="true" counts milliseconds.
    /// </summary>
    public class Stats : CountersControl<StatsBoolEvent>
    {
        public Stats(int perPage, Layout layout, PlayerIndex player)
            : base(perPage, layout, player, StatsManager.Instance)
        {
        }

        protected override IEnumerable<string> ItemLines(XElement stat, uint value)
        {
            TimeSpan time = TimeSpan.FromMilliseconds(value);
            string text = stat.ParseXMLBoolAttribute("time", false)
                ? string.Format(CultureInfo.InvariantCulture, @"{0:00}:{1:mm\:ss}", (int)time.TotalHours, time)
                : value.ToString(CultureInfo.InvariantCulture);
            return new[] { stat.GetXMLAttribute("name") + ": " + text };
        }
    }
}
