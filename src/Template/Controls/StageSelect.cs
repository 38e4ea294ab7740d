/*
 * A level selector for the campaign, plus the factory that builds it from layout XML. In campaign
 * solo and co-op modes, `FillStages` adds one option per campaign stage, with values 1 to
 * `StageCount`, and selects 1. Moving forward is blocked past the number of unlocked levels, and
 * `SetBestLevelAvailable` jumps to the highest unlocked stage. In other modes the option list
 * stays empty and navigation defers to the base selector. The creator is a lazily built shared
 * instance, and each `ParseXml` call returns a new selector filled for the current game mode.
 */
using System;
using System.Linq;
using System.Xml.Linq;

using Quasar.GUI;
using Quasar.GUI.Elements;
using Quasar.GUI.Controls;
using Quasar.GUI.Controls.GroupControls;

using Quasar.GameUtils.Template;
using Quasar.GameUtils.Logic;
using Quasar.GameUtils.Logic.Mode;

using Inflamous.Logic;
using Inflamous.Logic.Mode.Campaign;
using Inflamous.Logic.Mode;

namespace Inflamous.Template.Controls
{
    class StageSelect : Selector
    {
        public const string Type = "StageSelect";
        public override string ControlType
        {
            get { return Type; }
        }

        /// <summary>
        /// The stage list is filled at construction, using whatever game mode is active at that
        /// moment.
        /// </summary>
        public StageSelect(Layout layout) : base(layout)
        {
            this.FillStages();
        }

        public override void parseXml(XElement xe)
        {
 	         base.parseXml(xe);
             // Set after the base parse, so no XML attribute can turn looping back on.
             this.Loop = false;
        }

        public override bool CanSelectNext
        {
            get
            {
                switch ((GameMode)GameManager.GameMode)
                {
                    case GameMode.CampaignSolo:
                    case GameMode.CampaignCoop:

                        // Blocks moving forward when the next option is not unlocked. With 3
                        // levels unlocked and option 3 current, 3 < 4 returns false. With option 2
                        // current, the check passes to the base rule.
                        if (CampaignGameConfig.UnlockedLevels < (this.currentOption + 1))
                        {
                            return false;
                        }

                        break;

                }

                return base.CanSelectNext;
            }
        }

        public override bool CanSelectPrevious
        {
            get
            {
                switch ((GameMode) GameManager.GameMode)
                {
                    case GameMode.CampaignSolo:
                    case GameMode.CampaignCoop:

                        if (CampaignGameConfig.UnlockedLevels < (this.currentOption - 1))
                        {
                            return false;
                        }

                        break;
                }

                return base.CanSelectPrevious;
            }
        }

        public void FillStages()
        {
            // Clears the old options first, so calling this again after a mode change does not add
            // duplicates.
            this.options.Clear();

            switch ((GameMode)GameManager.GameMode)
            {
                case GameMode.CampaignSolo:
                case GameMode.CampaignCoop:
                    // Option values are the 1-based stage numbers, which `StageLoader.Level` also
                    // expects.
                    for (uint i = 1; i <= CampaignGameData.StageCount; i++)
                    {
                        this.addOption((int)i, CampaignGameData.GetNameForLevel(i));
                    }

                    break;

            }

            // Selects 1 even when no options were added.
            this.currentOption = 1;
        }

        public void SetBestLevelAvailable()
        {
            switch ((GameMode)GameManager.GameMode)
            {
                case GameMode.CampaignSolo:
                case GameMode.CampaignCoop:
                    // Limits the selection to the range 1 to `StageCount`. With 10 stages, 0
                    // unlocked selects 1, and 12 unlocked selects 10.
                    this.currentOption = (int) Math.Max(1,
                        Math.Min(CampaignGameData.StageCount, CampaignGameConfig.UnlockedLevels));

                    break;
            }
        }
    }

    public class StageSelectCreator : IGroupControlCreator
    {
        private static StageSelectCreator instance;
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public static StageSelectCreator Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new StageSelectCreator();
                }
                return instance;
            }
        }

        public GroupControl ParseXml(XElement xe, Layout layout)
        {
            // Every call builds a separate selector, so each layout that uses this control type
            // gets its own state.
            StageSelect stageSelect = new StageSelect(layout);
            stageSelect.parseXml(xe);

            return stageSelect;
        }
    }
}
