/*
 * Stage loading screen. The constructor registers the shared BGSection background and puts a
 * StageLoader control into the layout. The control does not require confirmation, and its finish,
 * interaction and error events are wired here. Loading begins only in initScenes. On interaction,
 * the loaded section becomes the next game section. A load error returns to the main menu.
 * BGSection draws BGScene through a chain of three render stages.
 */
using System;
using Quasar.GUI;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Quasar.GameUtils.Template.Controls;
using Inflamous.Template;
using Quasar.GameUtils.Sections;
using Quasar.GameUtils.Game;
using Quasar.Global;
using Quasar;
using Inflamous.Template.Controls;
using Quasar.Shaders;
using Quasar.Textures;
using Quasar.Render.Passes;
using Quasar.Render;
using Quasar.Scenes;
using Inflamous.Scenes;
using Quasar.GameUtils.Logic.Mode;
using Microsoft.Xna.Framework.GamerServices;
using Quasar.Language;
using Inflamous.Config;
using Quasar.Input;

namespace Inflamous.Sections
{
    class LoadingSection : GUISection
    {
        StageLoader loader;
        /// <summary>
        /// Set once the loaded section has been handed to the game. Dispose reads it to decide who
        /// owns that section.
        /// </summary>
        bool accepted;

        public LoadingSection()
            : base((int)InflamousGame.Screens.LoadStage, new Layout(LanguageManager.Texts["LOADING_TITLE"], ExtendedGameTemplate.Template))
        {
            Engine.Game.AddExtraSection(BGSection.Instance);

            loader = new StageLoader(Layout);
            loader.NeedsUserConfirm = false;
            loader.LoadFinished += OnFinishLoad;
            loader.OnInteraction += OnInteraction;
            loader.LoadError += OnLoadError;

            Layout.AddControl(loader);
        }

        private void OnInteraction()
        {
            accepted = true;
            Engine.Game.NextGameSection = loader.LoadedSection;
        }

        void OnLoadError()
        {
            Engine.Game.GoToMainMenu();
        }

        void OnFinishLoad()
        {
            // Vibration happens only when the loader requires confirmation, which the constructor
            // turns off, and when vibration is enabled in settings. It pulses the gamepad of each
            // configured player.
            Layout.Title = LanguageExtender.Translate("LOAD_COMPLETE_TITLE");

            if (loader.NeedsUserConfirm && Inflamous.Config.GameConfig.VibrationEnabled)
            {
                foreach (var player in GameManager.CurrentConfig.PlayerIndices)
                {
                    Quasar.Input.Gamepad.Instance(player).vibrateFor(0.4f, 0.4f, 333);
                }
            }
        }


        protected override void initScenes()
        {
            loader.startLoading();

            base.initScenes();
        }

        public override void MainLoop()
        {
            // Sets every signed-in gamer's presence to loading on each frame.
            foreach (SignedInGamer sig in Gamer.SignedInGamers)
            {
                sig.Presence.PresenceMode = GamerPresenceMode.BBMGeneric_Loading;
            }

            base.MainLoop();
        }

        public override void Dispose()
        {
            // If the loaded section was never handed over, this screen still owns it and disposes
            // it. Any exception is swallowed, so the background is still removed afterwards.
            if (!accepted)
            {
                try
                {
                    if (loader.LoadedSection != null)
                        loader.LoadedSection.Dispose();
                }
                catch (Exception) { }
            }
            Engine.Game.RemoveExtraSection(BGSection.Instance);

            base.Dispose();
        }
    }

    /// <summary>
    /// Single shared background section, created by the static constructor. Sections add it on
    /// creation and remove it on disposal.
    /// </summary>
    class BGSection : ExtraSection
    {
        static BGSection instance;
        public static BGSection Instance { get { return instance; } }

        static BGSection()
        {
            instance = new BGSection();
        }

        public BGSection()
            : base(ExtraSection.Priority.Invariable)
        {
        }

        protected override void initScenes()
        {
            AddScene(BGScene.Instance);
        }

        /// <summary>
        /// BGScene is rendered to a target over black. A radial blur reads that target and renders
        /// into a second target, and a postprocess pass runs the ANFinal shader over that result.
        /// That postprocess pass becomes this section's main render pass.
        /// </summary>
        protected override void initRenderProcesses()
        {
            RenderProcess process = new RenderProcess();
            process.SetRenderTarget(RenderPass2D.CreateRenderTarget(), true);

            process.addSource(BGScene.Instance);

            process.FinalRenderPass.BackgroundColor = Color.Black;
            AddExtraRenderProcess(process);

            var blur = new RadialBlurRenderPass(process.RenderTarget, false);
            // Blur settings: negative width, no desaturation, and zero weight for the original
            // pixel.
            blur.BlurWidth = -0.03f;
            blur.Desaturate = 0.0f;
            blur.OriginalPixelWeight = 0.0f;

            process = new RenderProcess(blur);
            AddExtraRenderProcess(process);

            process.SetRenderTarget(RenderPass2D.CreateRenderTarget(), true);

            var ppPass = new PostprocessRenderPass(false);
            ppPass.addSource(new PostprocessScene(process.RenderTarget, ShaderManager.Shaders["ANFinal"]));

            mainRenderPass = ppPass;
        }

        public override void UpdateScenes()
        {
            base.UpdateScenes();
        }
    }
}
