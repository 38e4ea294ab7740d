/*
 * A selector control that shows paged high scores for one level, with three options: 0 local, 1
 * world and 2 friends, the default. Setting Level, or an event passing through the SendEvent
 * override, fetches scores from GameP2PScoreManager into a reused list and goes back to page zero;
 * GetEntries then returns the current page of up to five entries. The goTo methods jump to the
 * page holding the first local entry or a given player's entry without fetching again.
 * LeveledHighScoresCreator builds the control from layout XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quasar.GUI.Controls.GroupControls;
using Quasar.GUI.Controls;
using Quasar.GUI;
using Microsoft.Xna.Framework.Graphics;
using Quasar.GameUtils.Scores;
using Quasar.Language;
using Quasar.Input;
using Inflamous.Scores;
using Microsoft.Xna.Framework;
using System.Xml.Linq;
using Quasar.GameUtils.Player;
using Quasar.Render;
using Microsoft.Xna.Framework.GamerServices;

namespace Inflamous.Template.Controls
{
    class LeveledHighScores : Selector
    {
        public const string Type = "HighScores";

        public override string ControlType
        {
            get { return Type; }
        }

        const int EntriesPerPage = 5;
        /// <summary>
        /// Zero-based page index; the setter does not clamp it against PageCount.
        /// </summary>
        int currentPage;
        public int CurrentPage
        {
            get { return currentPage; }
            set { currentPage = value; }
        }

        /// <summary>
        /// Setting the level fetches scores again and resets the page.
        /// </summary>
        uint level = 1;
        public uint Level
        {
            get { return level; }
            set
            {
                level = value;
                updateData();
            }
        }

        public bool IsGlobal
        {
            get { return currentOption == 1; }
        }

        /// <summary>
        /// Filled by the score manager; only the first scoreCount entries are used.
        /// </summary>
        List<GameHighscore> scores;
        /// <summary>
        /// Reused by every GetEntries call, so a returned page is overwritten by the next call.
        /// </summary>
        List<GameHighscore> scoreList = new List<GameHighscore>(EntriesPerPage);
        int scoreCount;

        public List<GameHighscore> GetEntries()
        {
            scoreList.Clear();

            // Copies one page's worth, fewer on the last page.
            for (int i = currentPage * EntriesPerPage; i < Math.Min(scoreCount, (currentPage + 1) * EntriesPerPage); i++)
            {
                scoreList.Add(scores[i]);
            }
            return scoreList;
        }

        private void updateData()
        {
            // Friends scores need a player index; the first in Controls.PlayerIndices is used, and
            // if there is none, scoreCount keeps its previous value.
            if (currentOption == 2)
            {
                var which = Quasar.Input.Controls.PlayerIndices;
                if (which.Count > 0)
                {
                    var pi = which[0];
                    scoreCount = GameP2PScoreManager.Instance.GetFriendHighScores<GameHighscore>(level, scores, pi);
                }
            }
            else
            {
                // Option 1 asks for global scores, option 0 for local ones.
                scoreCount = GameP2PScoreManager.Instance.GetHighscores<GameHighscore>(level, scores, currentOption == 1);
            }
            
            currentPage = 0;
        }

        public int PageCount
        {
            get 
            {
                // Ceiling division with a minimum of one page: 0 scores gives 1, 5 gives 1, 6
                // gives 2.
                return Math.Max(1, (scoreCount+EntriesPerPage-1) / EntriesPerPage); 
            }
        }

        public int BaseItem
        {
            get
            {
                return currentPage * EntriesPerPage;
            }
        }

        public LeveledHighScores(Layout layout)
            : base(layout)
        {
            // Capacity is the larger of the local and aggregate score counts.
            scores = new List<GameHighscore>(Math.Max(GameP2PScoreManager.Instance.LocalAggregateHighscores.Count, GameP2PScoreManager.Instance.AggregateHighscores.Count));
            // Fill runs first so the initial fetch uses the friends option.
            Fill();
            updateData();
        }

        public override void parseXml(XElement xe)
        {
            base.parseXml(xe);
            // Set after the base parses the XML, so the markup cannot turn Loop back on.
            Loop = false;
        }

        public void Fill()
        {
            options.Clear();
            options.Add(0, LanguageExtender.Translate("LOCAL"));
            options.Add(1, LanguageExtender.Translate("WORLD"));
            options.Add(2, LanguageExtender.Translate("FRIENDS"));
            currentOption = 2; // Show Friends by default
        }

        public void NotifyScores(PlayerIndex who)
        {
            GameP2PScoreManager.Instance.NotifyScores(who);
        }

        public void goToFirstLocal()
        {
            currentPage = 0;
            for (int i = 0; i < scoreCount; i++)
            {
                var h = scores[i];

                if (h.IsLocal)
                {
                    // The page is the index divided by five, so index 7 lands on page 1.
                    currentPage = i / EntriesPerPage;
                    break;
                }
            }
            // Calls the base event directly, because this class's SendEvent would fetch again and
            // reset the page to zero.
            base.SendEvent();
        }

        public void goToFirstResult(PlayerIndex index)
        {
            string own = Player.GetPlayerName(index);
            currentPage = 0;
            for (int i = 0; i < scoreCount; i++)
            {
                GameHighscore h = scores[i];
                if (h.Gamer == own)
                {
                    currentPage = i / EntriesPerPage;
                    break;
                }
            }
            base.SendEvent();
        }

        /// <summary>
        /// Returns the first entry within scoreCount whose gamer name matches, or null.
        /// </summary>
        public GameHighscore bestScore(string gamertag)
        {
            for (int i = 0; i < scoreCount; i++)
            {
                var h = scores[i];
                if (h.Gamer == gamertag)
                    return h;
            }
            return null;
        }

        protected override void SendEvent()
        {
            // Fetches again for the current option and level, which also resets the page to zero.
            updateData();
            base.SendEvent();
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }

    public class LeveledHighScoresCreator : IGroupControlCreator
    {
        /// <summary>
        /// Created on first access to Instance.
        /// </summary>
        private static LeveledHighScoresCreator instance = null;
        public static LeveledHighScoresCreator Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LeveledHighScoresCreator();
                }
                return instance;
            }
        }

        public GroupControl ParseXml(XElement xe, Layout layout)
        {
            LeveledHighScores highScores = new LeveledHighScores(layout);
            highScores.parseXml(xe);
            return highScores;
        }
    }
}
