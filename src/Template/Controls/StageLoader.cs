/*
 * Builds a stage section synchronously in startLoading and lets later Update calls turn the
 * outcome into events. One shared reported flag makes either LoadError or LoadFinished fire, at
 * most once. The handedOver flag makes OnInteraction fire once: on the first Update after a
 * successful load, or, while NeedsUserConfirm is true, on the first frame the A button reads as
 * pressed. Update does nothing until startLoading has run.
 */
using System;
using Inflamous.Sections;
using Quasar.GameUtils.Logic.Mode;
using Quasar.GUI;

namespace Inflamous.Template.Controls
{
    /// <summary>
    /// Loads the stage of the current game and builds its section. It reports the end of the
    /// load, then hands the section over at once or, when a confirmation is needed, on A.
    /// </summary>
    class StageLoader : Control
    {
        public delegate void LoaderHandler();

        public event LoaderHandler LoadFinished;
        public event LoaderHandler OnInteraction;
        public event LoaderHandler LoadError;

        bool loaded;
        bool failed;
        bool reported;
        bool handedOver;

        public StageLoader(Layout layout)
            : base(layout)
        {
        }

        public override string ControlType
        {
            get { return "StageLoader"; }
        }

        public bool NeedsUserConfirm { get; set; }

        public StageSection LoadedSection { get; private set; }

        public void startLoading()
        {
            try
            {
                // Any exception from loading or initialising the section leaves loaded false and
                // sets failed. The next Update then raises LoadError, and later updates do
                // nothing.
                LoadedSection = new StageSection((Logic.Stage)GameManager.LoadStage());
                LoadedSection.InitScenes();
                LoadedSection.InitRenderProcesses();
                loaded = true;
            }
            catch (Exception)
            {
                failed = true;
            }
        }

        public override void Update()
        {
            if (failed && !reported)
            {
                reported = true;
                if (LoadError != null)
                    LoadError();
            }

            if (!loaded || handedOver)
                return;

            if (!reported)
            {
                reported = true;
                if (LoadFinished != null)
                    LoadFinished();
            }

            if (!NeedsUserConfirm || Quasar.Input.Controls.ButtonA())
            {
                handedOver = true;
                if (OnInteraction != null)
                    OnInteraction();
            }
        }
    }
}
