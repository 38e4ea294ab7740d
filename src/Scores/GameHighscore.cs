/*
 * Extends a leveled high score with a checksum that is appended when encoding and verified when
 * decoding. A decoded entry whose fields don't reproduce that number is rejected. Network write
 * and read defer to the base class.
 */
#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;

using Quasar.GameUtils.Scores;
using Quasar.GameUtils.Player;
using Quasar.Global;
using System.Text;
using System.Linq;
#endregion

namespace Inflamous.Scores
{
    class GameHighscore : LeveledHighscore
    {
        // Number of values for decoding
        public const int ComponentNumber = 5;

        public GameHighscore() : base() { }
        public GameHighscore(string gamertag, long score, System.DateTime when, uint level, bool IsLocal)
            : base(gamertag, score, when, IsLocal, level) { }

        public override void Encode(StringBuilder sb)
        {
            base.Encode(sb);
            sb.Append(";");
            sb.Append(this.CheckSum);
        }

        protected long CheckSum
        {
            get
            {
                // Sums three integer parts: Score * Level / 7, the timestamp ticks divided by a
                // fixed constant, and a 31-multiplier hash of the gamer name divided by 4. For the
                // name "AB" the hash is 65 * 31 + 66 = 2081, which contributes 520.
                long result = Score * Level / 7
                        + When.Ticks / 13687124537
                        + Gamer.Aggregate(0, (hash, c) => hash * 31 + c) / 4;

                return result;
            }
        }

        /// <summary>
        /// Decode the string data of this message. If return false than decoding fails.
        /// </summary>
        protected override bool Decode(string[] data)
        {
            // Base decoding must succeed first. The checksum below is then recomputed from the
            // instance's current fields and compared with the fifth field, data[4].
            if (!base.Decode(data))
            {
                return false;
            }

            if (data.Length < ComponentNumber)
            {
                return false;
            }
            else
            {
                long checkSum = GameMath.ParseLong(data[4]);

                if (checkSum != CheckSum)
                {
                    return false;
                }
            }

            return true;
        }

        public override void Write(PacketWriter wr)
        {
            base.Write(wr);
        }

        public override bool Read(PacketReader rd)
        {
            bool ok = base.Read(rd);
            if (!ok)
            {
                return false;
            }
            return true;
        }

        public override bool Equals(Highscore other)
        {
            // Entries of any other Highscore type never compare equal, even with matching fields.
            GameHighscore high = other as GameHighscore;
            if (high == null)
            {
                return false;
            }
            return base.Equals(other);
        }
    }
}
