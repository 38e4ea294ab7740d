/*
 * Runs the game's peer-to-peer score table through one shared instance created with no session
 * properties. It creates GameHighscore entries for local players and formats the notification text
 * and score display. It also recycles entries through a pool, fetching empty entries from it and
 * returning removed ones.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Quasar.GameUtils.Logic;
using Quasar.GameUtils.Player;
using Quasar.GameUtils.Scores;
using Quasar.GameUtils.Awards;
using Quasar.Language;
using Quasar.Global;
#endregion

namespace Inflamous.Scores
{
    class GameP2PScoreManager : LeveledP2PScoreManager
    {
        static GameP2PScoreManager instance;

        public static GameP2PScoreManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new GameP2PScoreManager(null);

                return instance;
            }
        }

        public void SetNewScore(PlayerIndex player, long score, uint level)
        {
            // The entry is stamped with the current local time and marked as local.
            SetNewScore(new GameHighscore(Player.GetPlayerName(player), score, DateTime.Now, level, true));
        }

        public override string NotifyMessage(LeveledHighscore highScore, uint worldPosition)
        {
            GameHighscore enhancedHS = highScore as GameHighscore;
            if (enhancedHS == null)
            {
                return "";
            }
            else
            {
                // worldPosition is shown plus one, so position 0 reads as 1.
                return string.Format(
                    LanguageManager.Texts["SCORE_NOTIFY_{0}_{1}_{2}"], 
                    enhancedHS.Score.LongToString("#,0"), 
                    enhancedHS.Level.UIntToString(), 
                    (worldPosition + 1).UIntToString("#,0")
                );
            }
        }

        public override void NotifyScores(PlayerIndex who)
        {
            // The award is unlocked before the base notification is sent.
            AwardManager.Instance.UnlockAward(who, GameAwards.BragRights);

            base.NotifyScores(who);
        }

        protected GameP2PScoreManager(NetworkSessionProperties identifier)
            : base(identifier)
        {
            scoreTextFunc = ScoreToText;
            Pool<GameHighscore>.SetCapacity(10000);
        }

        static string ScoreToText(Highscore score)
        {
            // Integer division by 10 happens first, then scaling by 0.01, so a score of 123456
            // becomes 12345 and displays as 123.45.
            return (score.Score / 10 * 0.01f).FloatToString("#,0.00");
        }

        protected override Highscore CreateEmptyHighScore()
        {
            return Pool<GameHighscore>.Fetch();
        }

        protected override void HighscoreRemoved(Highscore hs)
        {
            GameHighscore gameHS = hs as GameHighscore;
            if (gameHS != null)
            {
                // Only GameHighscore entries go back to the pool, matching what
                // CreateEmptyHighScore hands out.
                Pool<GameHighscore>.Insert(gameHS);
            }
        }
    }
}
