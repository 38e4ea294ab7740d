/*
 * Shows the level chosen in a StageSelect control together with the best leaderboard standing
 * among the configured players, or a message when no standing is found. A settings selector item
 * sits below an info panel built from text meshes. DoUpdate compares the selector's current option
 * with the last one seen and rebuilds the panel text only when it changes. Height reports the
 * combined size to the group layout.
 */
using System.Linq;
using System.Text;
using Quasar.Elements;
using Quasar.Global;
using Quasar.GUI.Controls;
using Quasar.GUI.Controls.GroupControls;
using Quasar.GUI.Elements;
using Quasar.Meshes.Text;
using Microsoft.Xna.Framework;
using Quasar.Language;
using Quasar.GameUtils.Logic.Mode;
using Quasar.GameUtils.Template;
using Quasar.GameUtils.Meshes;
using Quasar.GameUtils.Player;
using Quasar.GameUtils.Scores;
using Inflamous.Scores;

namespace Inflamous.Template.Controls
{
    class StageSelectNode : Quasar.RenderItem, GroupControlElement
    {
        private StageSelect selector;

        private SettingsSelectorItem selectorItem;

        private TextMesh stageTitleMesh;
        private TextMesh scoreMesh;
        private TextMesh scoreTitleMesh;
        private TextMesh positionMesh;
        private TextMesh positionTitleMesh;
        private TextBoxMesh notPlayedYetMesh;

        /// <summary>
        /// Starting at -2 makes the first DoUpdate fill the panel, provided CurrentOption is not
        /// itself -2.
        /// </summary>
        private int lastOption = -2;

        public StageSelectNode(StageSelect selector)
        {
            this.selectorItem = new SettingsSelectorItem(selector);
            this.selectorItem.Transform.Translation = new Vector3(0, -230, 0);
            addChild(selectorItem);

            Quasar.RenderItem info = new Quasar.RenderItem();
            HUDRectangle rect = new HUDRectangle(new Vector2(420, 225));
            info.addMesh(rect);

            HUDDetailRectangle drect = new HUDDetailRectangle(new Vector2(395, 200));
            info.addMesh(drect);

            this.stageTitleMesh = new TextMesh(GameTemplate.StandardFont,
                new TextDrawProperties(1, new Vector2(0, 70), HorizontalAlignment.Center), 60, true);
            this.stageTitleMesh.FirstMaterial.Diffuse = GameTemplate.DialogTitleColor;
            info.addMesh(stageTitleMesh);

            this.scoreTitleMesh = new TextMesh(GameTemplate.StandardFont,
                new TextDrawProperties(1, new Vector2(25, -15), HorizontalAlignment.Right), 40, false);
            this.scoreTitleMesh.Text = LanguageManager.Texts["BEST_TIME"];
            info.addMesh(scoreTitleMesh);

            this.scoreMesh = new TextMesh(GameTemplate.StandardFont,
                new TextDrawProperties(1, new Vector2(65, -15), HorizontalAlignment.Left), 20, false);
            this.scoreMesh.Text = "0";
            info.addMesh(scoreMesh);

            this.notPlayedYetMesh = new TextBoxMesh(GameTemplate.StandardFont, new TextBoxDrawProperties(
                HorizontalAlignment.Center, new Vector2(360, 80), 1, VerticalAlignment.Center, new Vector2(0, -35)),
                60, false);
            notPlayedYetMesh.Text = LanguageManager.Texts["NOT_PLAYED_YET"];
            info.addMesh(notPlayedYetMesh);

            this.positionTitleMesh = new TextMesh(GameTemplate.StandardFont,
                new TextDrawProperties(1, new Vector2(25, -55), HorizontalAlignment.Right), 40, false);
            this.positionTitleMesh.Text = LanguageManager.Texts["WORLD_POSITION"];
            info.addMesh(positionTitleMesh);

            this.positionMesh = new TextMesh(GameTemplate.StandardFont,
                new TextDrawProperties(1, new Vector2(65, -55), HorizontalAlignment.Left), 20, true);
            this.positionMesh.Text = "0";
            info.addMesh(positionMesh);

            info.Transform.Translation = new Vector3(0, -21, 0);
            addChild(info);
            // DoUpdate reads the selector from here.
            this.selector = selector;
        }

        protected override void DoUpdate()
        {
            int currentOption = selector.CurrentOption;
            if (currentOption != this.lastOption)
                UpdateLevelData((uint)currentOption);
            this.lastOption = currentOption;
            base.DoUpdate();
        }

        private void UpdateLevelData(uint levelNumber)
        {
            // Display Scores
            uint pos = 0;
            // -1 means no entry found yet; otherwise it holds the zero-based position of the best
            // entry seen.
            int bestp2p = -1;
            Highscore bestp2pEntry = null;
            bool noneSignedIn = true;
            foreach (PlayerIndex pi in GameManager.CurrentConfig.PlayerIndices)
            {
                // noneSignedIn is cleared as soon as IsSignedIn returns true for any player index,
                // and it decides which message is shown when no entry is found.
                if (Quasar.GameUtils.Player.Player.IsSignedIn(pi))
                    noneSignedIn = false;
                // BestEntry writes the position through the ref argument; pos is shared across
                // loop passes, so it is read right after each call.
                Highscore hs = GameP2PScoreManager.Instance.BestEntry(pi, levelNumber, ref pos);
                if (hs != null)
                {
                    // The lowest position wins: entries at 12 and 4 keep 4, which is shown as 5
                    // with its ordinal.
                    if (bestp2p == -1 || pos < bestp2p)
                    {
                        bestp2pEntry = hs;
                        bestp2p = (int)pos;
                    }
                }
            }
            if (bestp2pEntry != null)
            {
                scoreMesh.Text = GameP2PScoreManager.Instance.ScoreToStringFunc(bestp2pEntry);
                scoreTitleMesh.Text = LanguageManager.Texts["BEST_TIME"];
                // The builder is cleared before the number is appended, so texts from earlier
                // options do not pile up.
                positionMesh.StringBuilder.Length = 0;
                notPlayedYetMesh.Text = "";
                positionMesh.StringBuilder.AppendNumber(bestp2p + 1, AppendNumberOptions.PropperHundreds);
                // The ordinal is given the same builder after the number, so both end up in one
                // text.
                GameMath.OrdinalFor(bestp2p + 1, positionMesh.StringBuilder);
                positionTitleMesh.Text = LanguageManager.Texts["WORLD_POSITION"];
            }
            else
            {
                // With no entry found, the message depends on whether any player index reported
                // signed in during the loop, and all the score and position texts are blanked.
                notPlayedYetMesh.Text = (noneSignedIn ? LanguageManager.Texts["NOT_SIGNED_IN"] :
                    LanguageManager.Texts["NOT_PLAYED_YET"]);
                scoreMesh.Text = "";
                scoreTitleMesh.Text = "";
                positionTitleMesh.Text = "";
                positionMesh.Text = "";
            }

            // The title uses the raw option number; option 3 shows the LEVEL text, a space and 3.
            stageTitleMesh.StringBuilder.Length = 0;
            stageTitleMesh.StringBuilder.Append(LanguageManager.Texts["LEVEL"]);
            stageTitleMesh.StringBuilder.Append(" ");
            stageTitleMesh.StringBuilder.AppendNumber(levelNumber);
        }

        #region GroupControlElement Members

        public Quasar.Element Element
        {
            get { return this; }
        }

        public float Height
        {
            // 235 is added to the selector's height to make room for the info panel above it.
            get { return selectorItem.Height + 235; }
        }

        #endregion
    }
}
