/*
 * A high-score table for one level. It pairs a level/page selector with five rows of rank, gamer
 * and score text on a framed panel. `DoUpdate` compares the selector's option, page and level with
 * the last values it saw. Only when one of them changes does it call `UpdateData`, which fetches
 * the selector's current entries and writes them into the rows, blanking any rows left over. As a
 * `GroupControlElement`, it reports its own element and a height for the group layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quasar;
using Quasar.Elements;
using Quasar.GUI;
using Quasar.GUI.Elements;

using Quasar.GameUtils.Meshes;
using Quasar.GameUtils.Template;
using Quasar.GameUtils.Scores;

using Quasar.Global;

using Quasar.Language;
using Quasar.Meshes;

using Quasar.Meshes.Text;


using Quasar.GameUtils.Logic;
using Quasar.GameUtils.Logic.Mode;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using Inflamous.Logic;
using Inflamous.Logic.Mode.Campaign;
using Inflamous.Scores;

namespace Inflamous.Template.Controls
{
    class LeveledHighScoresNode : Element, GroupControlElement
    {
        LeveledHighScores selector;

        SettingsSelectorItem selectorItem;

        List<HighScoreEntry> entries = new List<HighScoreEntry>();
        /// <summary>
        /// The starting values are chosen so that a real selector state is unlikely to match them,
        /// which makes the first update refresh the table.
        /// </summary>
        int lastOption = -2;
        int lastPage = -1;
        uint lastLevel = 0;

        public LeveledHighScoresNode( LeveledHighScores selector)
        {
            this.selectorItem = new SettingsSelectorItem(selector);
            // The selector sits 225 units below the origin. The `Height` property adds this same
            // offset.
            this.selectorItem.Transform.Translation = new Vector3(0, -225, 0);
            this.addChild(selectorItem);

            RenderItem ri = new RenderItem();

            HUDRectangle rect = new HUDRectangle(new Vector2(680, 315));
            HUDDetailRectangle drect = new HUDDetailRectangle(new Vector2(640, 275));

            ri.addMesh(rect);
            ri.addMesh(drect);

            // Five fixed rows are created, 45 units apart. Row y positions are 80, 35, -10, -55
            // and -100, and the headers sit above them at 120.
            for (int i = 0; i < 5; i++)
            {
                HighScoreEntry entry = new HighScoreEntry();

                entry.score = new TextMesh(GameTemplate.StandardFont,
                    new TextDrawProperties(1, new Vector2(270, 80 - 45 * i), HorizontalAlignment.RIGHT), 40, false);

                entry.gamertag = new TextMesh(GameTemplate.StandardFont,
                    new TextDrawProperties(1, new Vector2(-305, 80 - 45 * i), HorizontalAlignment.LEFT), 40, false);

                entries.Add(entry);
                
                ri.addMesh(entry.score);
                ri.addMesh(entry.gamertag);

            }

            TextMesh timeTxt = new TextMesh(GameTemplate.StandardFont,
               new TextDrawProperties(1, new Vector2(270, 120), HorizontalAlignment.RIGHT), 40, false);
            timeTxt.Diffuse = (GameTemplate.DialogTitleColor);
            timeTxt.Text = LanguageManager.Texts["TIME"];
            ri.addMesh(timeTxt);

            TextMesh nameTxt = new TextMesh(GameTemplate.StandardFont,
              new TextDrawProperties(1, new Vector2(-305, 120), HorizontalAlignment.LEFT), 40, false);
            nameTxt.Diffuse = (GameTemplate.DialogTitleColor);
            nameTxt.Text = LanguageManager.Texts["NAME"];
            ri.addMesh(nameTxt);

            // Moves the whole panel, including rows and headers, 45 units down from the element's
            // origin.
            ri.Transform.Translation = new Vector3(0, -45, 0);

            addChild(ri);
            
            this.selector = selector;
        }

        protected override void DoUpdate()
        {
            int currentOption = selector.CurrentOption;
            int currentPage = selector.CurrentPage;
            uint level = selector.Level;

            // Refreshes only on a change, which avoids rebuilding text on every frame.
            if (currentOption != lastOption || currentPage != lastPage || level != lastLevel)
            {
                UpdateData(currentOption);
            }

            // The last-seen values are saved on every frame, whether or not a refresh ran.
            lastPage = currentPage;
            lastOption = currentOption;
            lastLevel = level;

            base.DoUpdate();
        }

        private void UpdateData(int option)
        {
            // get the list from scoring system

            List<GameHighscore> list = selector.GetEntries();

            int i = 0;           
            // Fills no more rows than both the table and the result list can provide. With 3
            // results, rows 0–2 are filled and rows 3–4 are cleared in the next loop.
            for (; i < Math.Min(entries.Count, list.Count); i++)
            {
                HighScoreEntry entry = entries[i];
                GameHighscore highscore = list[i];

                // A null entry leaves that row's previous text unchanged.
                if (highscore != null)
                {
                    // The rank adds the selector's `BaseItem`, so on a page with `BaseItem` 10,
                    // the first row reads "11.".
                    entry.gamertag.Text = String.Format("{0}. {1}", GameMath.IntToString((i + 1 + selector.BaseItem)), highscore.Gamer);
                    entry.score.Text = GameP2PScoreManager.Instance.ScoreToStringFunc(highscore);

                    // In the global view, local players' scores use the dialog title color and all
                    // other scores are white. In other views every score is white.
                    entry.score.Diffuse =  entry.gamertag.Diffuse = selector.IsGlobal
                            ? (highscore.IsLocal ? GameTemplate.DialogTitleColor : Vector3.One)
                                : Vector3.One;
                }
            }

            // Continues from where the fill loop stopped and blanks the remaining rows, so shorter
            // lists do not show old entries.
            for (; i < entries.Count; i++)
            {
                HighScoreEntry entry = entries[i];
                entry.gamertag.Text = "";
                entry.score.Text = "";                
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        public Element Element
        {
            get { return this; }
        }

        public float Height
        {
            // Adds the selector's 225-unit downward offset to its own height.
            get { return this.selectorItem.Height + 225; }
        }
    }
}
