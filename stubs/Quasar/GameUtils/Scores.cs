// Stand-in for the engine's high scores (Quasar.GameUtils.Scores). There is no network: the
// world and friends lists hold the scores this machine has. Scores are kept in the storage
// folder, one encoded entry a line, and read back through each entry's Decode.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using Quasar.GameUtils.Awards;
using Quasar.GameUtils.Storage;
using Quasar.Global;

namespace Quasar.GameUtils.Scores
{
    public class Highscore
    {
        /// <summary>
        /// When true, lower scores rank first.
        /// </summary>
        public static bool ReverseOrder { get; set; }

        public Highscore()
        {
        }

        public Highscore(string gamer, long score, DateTime when, bool isLocal)
        {
            Gamer = gamer;
            Score = score;
            When = when;
            IsLocal = isLocal;
        }

        public string Gamer { get; protected set; }
        public long Score { get; protected set; }
        public DateTime When { get; protected set; }
        public bool IsLocal { get; protected set; }

        /// <summary>
        /// Fields separated by ';': gamer, score, time (ticks).
        /// </summary>
        public virtual void Encode(StringBuilder sb)
        {
            sb.Append(Gamer).Append(';').Append(Score.ToString(CultureInfo.InvariantCulture)).Append(';').Append(When.Ticks.ToString(CultureInfo.InvariantCulture));
        }

        protected virtual bool Decode(string[] data)
        {
            long score, ticks;
            if (data.Length < 3 || !long.TryParse(data[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out score)
                || !long.TryParse(data[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks)
                || ticks < DateTime.MinValue.Ticks || ticks > DateTime.MaxValue.Ticks)
                return false;
            Gamer = data[0];
            Score = score;
            When = new DateTime(ticks);
            IsLocal = true;
            return true;
        }

        internal bool Decode(string line)
        {
            return Decode(line.Split(';'));
        }

        public virtual void Write(PacketWriter wr)
        {
        }

        public virtual bool Read(PacketReader rd)
        {
            return true;
        }

        public virtual bool Equals(Highscore other)
        {
            return other != null && other.Gamer == Gamer && other.Score == Score && other.When == When;
        }

        /// <summary>
        /// Negative when this ranks before the other.
        /// </summary>
        internal int CompareTo(Highscore other)
        {
            int c = Score.CompareTo(other.Score);
            if (!ReverseOrder)
                c = -c;
            return c != 0 ? c : When.CompareTo(other.When);
        }
    }

    public class LeveledHighscore : Highscore
    {
        public LeveledHighscore()
        {
        }

        public LeveledHighscore(string gamer, long score, DateTime when, bool isLocal, uint level)
            : base(gamer, score, when, isLocal)
        {
            Level = level;
        }

        public uint Level { get; protected set; }

        public override void Encode(StringBuilder sb)
        {
            base.Encode(sb);
            sb.Append(';').Append(Level.ToString(CultureInfo.InvariantCulture));
        }

        protected override bool Decode(string[] data)
        {
            uint level;
            if (!base.Decode(data) || data.Length < 4 || !uint.TryParse(data[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out level))
                return false;
            Level = level;
            return true;
        }

        public override bool Equals(Highscore other)
        {
            LeveledHighscore l = other as LeveledHighscore;
            return l != null && l.Level == Level && base.Equals(other);
        }
    }

    /// <summary>
    /// Ranked lists of scores per level, kept in "highscores.txt".
    /// </summary>
    public abstract class LeveledP2PScoreManager
    {
        const string FileName = "highscores.txt";

        readonly SortedDictionary<uint, List<LeveledHighscore>> levels = new SortedDictionary<uint, List<LeveledHighscore>>();
        readonly List<Highscore> aggregate = new List<Highscore>();
        bool loaded;

        protected Func<Highscore, string> scoreTextFunc = s => s.Score.ToString(CultureInfo.InvariantCulture);

        protected LeveledP2PScoreManager(NetworkSessionProperties identifier)
        {
        }

        public Func<Highscore, string> ScoreToStringFunc
        {
            get { return scoreTextFunc; }
        }

        /// <summary>
        /// Scores recorded by this machine's profiles.
        /// </summary>
        public List<Highscore> LocalAggregateHighscores
        {
            get { return aggregate; }
        }

        /// <summary>
        /// Every score known; here, the same as the local ones.
        /// </summary>
        public List<Highscore> AggregateHighscores
        {
            get { return aggregate; }
        }

        protected abstract Highscore CreateEmptyHighScore();

        protected virtual void HighscoreRemoved(Highscore hs)
        {
        }

        public virtual string NotifyMessage(LeveledHighscore highScore, uint worldPosition)
        {
            return "";
        }

        /// <summary>
        /// Tells friends of the player's latest score; the message shows as a notice.
        /// </summary>
        public virtual void NotifyScores(PlayerIndex who)
        {
            Update();
            string gamer = GameUtils.Player.Player.GetPlayerName(who);
            LeveledHighscore last = null;
            foreach (LeveledHighscore hs in aggregate)
                if (hs.Gamer == gamer && (last == null || hs.When > last.When))
                    last = hs;
            if (last != null)
                AwardsScene.Instance.Notify(NotifyMessage(last, (uint)PositionForScore(last.Score, last.Level)));
        }

        /// <summary>
        /// Loads the saved scores the first time.
        /// </summary>
        public void Update()
        {
            if (loaded)
                return;
            loaded = true;
            string text = StorageManager.Instance.Read(FileName);
            if (text == null)
                return;
            foreach (string line in text.Split('\n'))
            {
                if (line.Trim().Length == 0)
                    continue;
                LeveledHighscore hs = CreateEmptyHighScore() as LeveledHighscore;
                if (hs != null && hs.Decode(line.Trim()))
                    Insert(hs);
                else if (hs != null)
                    HighscoreRemoved(hs);
            }
        }

        public void SetNewScore(Highscore score)
        {
            Update();
            LeveledHighscore hs = score as LeveledHighscore;
            if (hs == null)
                return;
            Insert(hs);
            Save();
        }

        void Insert(LeveledHighscore hs)
        {
            List<LeveledHighscore> list;
            if (!levels.TryGetValue(hs.Level, out list))
                levels[hs.Level] = list = new List<LeveledHighscore>();
            int i = 0;
            while (i < list.Count && list[i].CompareTo(hs) <= 0)
                i++;
            list.Insert(i, hs);
            aggregate.Add(hs);
        }

        void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (List<LeveledHighscore> list in levels.Values)
                foreach (LeveledHighscore hs in list)
                {
                    hs.Encode(sb);
                    sb.Append('\n');
                }
            StorageManager.Instance.Write(FileName, sb.ToString());
        }

        List<LeveledHighscore> Level(uint level)
        {
            Update();
            List<LeveledHighscore> list;
            return levels.TryGetValue(level, out list) ? list : new List<LeveledHighscore>();
        }

        /// <summary>
        /// Fills the list with the level's ranking (local or world) and returns its length.
        /// </summary>
        public int GetHighscores<T>(uint level, List<T> list, bool world) where T : Highscore
        {
            list.Clear();
            foreach (LeveledHighscore hs in Level(level))
                if (world || hs.IsLocal)
                    list.Add((T)(Highscore)hs);
            return list.Count;
        }

        /// <summary>
        /// The level's ranking among the player and friends: here everyone on this machine.
        /// </summary>
        public int GetFriendHighScores<T>(uint level, List<T> list, PlayerIndex player) where T : Highscore
        {
            return GetHighscores(level, list, true);
        }

        /// <summary>
        /// The player's best entry of the level and its place (from 0) in the world ranking.
        /// </summary>
        public Highscore BestEntry(PlayerIndex player, uint level, ref uint position)
        {
            string gamer = GameUtils.Player.Player.GetPlayerName(player);
            List<LeveledHighscore> list = Level(level);
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Gamer == gamer)
                {
                    position = (uint)i;
                    return list[i];
                }
            }
            return null;
        }

        /// <summary>
        /// The place (from 0) of a score in the level's world ranking.
        /// </summary>
        public int PositionForScore(long score, uint level)
        {
            int position = 0;
            foreach (LeveledHighscore hs in Level(level))
                if (Highscore.ReverseOrder ? hs.Score < score : hs.Score > score)
                    position++;
            return position;
        }
    }
}
