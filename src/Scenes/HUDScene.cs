/*
 * Builds the heads-up display for a stage and handles the end-of-stage results dialog. In campaign
 * solo and co-op modes, the constructor adds a stage-start overlay and the campaign HUD.
 * `ShowResults` adds a results node whose confirmation is passed on to `OnFinishConfirm` listeners
 * as an `EFinishAction`. In other game modes the scene gets only its static camera, and
 * `ShowResults` adds nothing.
 */
using Quasar.Elements;
using Quasar.Scenes;
using Quasar.Elements.Cameras;
using Inflamous.Logic;
using Inflamous.Items.Game.HUD;
using Quasar.GUI.Controls.GroupControls;
using Quasar.GameUtils.Scores;
using Quasar.GameUtils.Logic.Mode;
using Quasar.GUI;
using Quasar.Global;
using Quasar.GUI.Elements;
using Inflamous.Logic.Mode;
using Inflamous.Logic.Mode.Campaign;

namespace Inflamous.Scenes
{
	class HUDScene : Scene2D
	{
		public const uint GameEndLingerTime = 4000;

		public enum EFinishAction
		{
			Retry = 0,
			Continue = 1,
			Exit = 2
		}

		public delegate void FinishConfirmation(EFinishAction action);
		/// <summary>
		/// Raised with the player's choice from the results node. It may have no subscribers.
		/// </summary>
		public event FinishConfirmation OnFinishConfirm;

		protected Stage stage;

		public HUDScene(Stage stage)
		{
			this.stage = stage;

			this.Camera = new StaticCamera2D();

			// Only the two campaign modes add children here. Other modes leave the HUD empty.
			switch ((GameMode)GameManager.GameMode)
			{
				case GameMode.CampaignSolo:
				case GameMode.CampaignCoop:

					Add(new StageStartHUD(stage));
					Add(new CampaignHUD(stage));

					break;
			}
		}

        protected void InvokeFinishConfirm(EFinishAction action)
        {
            // The null check lets the results dialog be confirmed when nobody has subscribed.
            if (OnFinishConfirm != null)
            {
                OnFinishConfirm(action);
            }
        }

        /// <summary>
        /// Adapter that lets the results node's confirmation delegate reach this scene's event.
        /// </summary>
        private void OnConfirm(EFinishAction action)
        {
            InvokeFinishConfirm(action);
        }

        public void ShowResults()
        {
            switch ((GameMode)GameManager.GameMode)
            {
                case GameMode.CampaignSolo:
                case GameMode.CampaignCoop:

                    // A new results node is created on every call, so calling `ShowResults` twice
                    // adds two dialogs.
                    CampaignResultsNode resultsNode = new CampaignResultsNode(stage);
                    resultsNode.OnConfirm += new CampaignResultsNode.FinishConfirmation(this.OnConfirm);
                    resultsNode.Show();

                    this.Add(resultsNode);

                    break;
            }
        }
	}
}
