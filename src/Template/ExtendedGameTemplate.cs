/*
 * Adapts GameTemplate to this game. The constructor sets HUD rectangle metrics, menu sounds,
 * dialog title colours and a looping vertical group configuration, and it registers creators for
 * the StageSelect and HighScores controls. The factory overrides pick a view node for each control
 * by its type, and by whether its group is MainMenuGroup, and hand the remaining cases to the base
 * template. The menu font is fetched once and cached.
 */
using Quasar.GameUtils.Template;
using Quasar.Meshes.Text;
using Inflamous.Scenes;
using Microsoft.Xna.Framework;
using Quasar.GUI;
using Quasar.GUI.Elements;
using Quasar.GUI.Controls;
using Inflamous.Template.Controls;
using Quasar.GUI.Controls.GroupControls;
using Microsoft.Xna.Framework.Input;
using Quasar.GameUtils.Logic.Mode;

namespace Inflamous.Template
{
    class ExtendedGameTemplate : GameTemplate
    {
        /// <summary>
        /// new hides the base class's Template member with this game's value.
        /// </summary>
        public new static string Template = "Game";

        public static BitmapFont MenuFont
        {
            get
            {
                // The font is fetched on first access and cached in the static field; later reads
                // return the cached instance.
                if (menuFont == null)
                    menuFont = BitmapFontManager.Fonts["Menu"];
                return menuFont;
            }
        }

        public ExtendedGameTemplate()
        {
            HUDRectangleMargins[3] = 17;
            HUDRectanglePatternSize[0] = HUDRectanglePatternSize[1] = 128;

            interactionAudio = new Quasar.Audios.PooledAudio(Quasar.Audios.SoundEffectManager.SoundEffects[interactAudioName], 3);
            selectorAudio = new Quasar.Audios.PooledAudio(Quasar.Audios.SoundEffectManager.SoundEffects[selectorAudioName], 5);
            cancelAudio = new Quasar.Audios.PooledAudio(Quasar.Audios.SoundEffectManager.SoundEffects["MenuBack"], 3);
            // moveAudio becomes a group of four move sounds, each created with a count of 1.
            Quasar.Audios.GroupedAudio groupedAudio = new Quasar.Audios.GroupedAudio();
            groupedAudio.AddAudio(new Quasar.Audios.PooledAudio(Quasar.Audios.SoundEffectManager.SoundEffects["MenuMove"], 1));
            groupedAudio.AddAudio(new Quasar.Audios.PooledAudio(Quasar.Audios.SoundEffectManager.SoundEffects["MenuMove2"], 1));
            groupedAudio.AddAudio(new Quasar.Audios.PooledAudio(Quasar.Audios.SoundEffectManager.SoundEffects["MenuMove3"], 1));
            groupedAudio.AddAudio(new Quasar.Audios.PooledAudio(Quasar.Audios.SoundEffectManager.SoundEffects["MenuMove4"], 1));
            moveAudio = groupedAudio;

            // Dialog Config
            DialogTitleColor = Quasar.Global.GameMath.RGBToVector(120, 255, 120);
            DialogTitleColorDisabled = Quasar.Global.GameMath.RGBToVector(60, 205, 60);

            //GroupConfig
            GroupConfiguration mainMenuGroupConfig = new GroupConfiguration();
            mainMenuGroupConfig.Loop = true;
            mainMenuGroupConfig.NavigateMode = GroupNavigateMode.Vertical;
            GroupConfigurationManager.Config.AddConfig("MainGroup", mainMenuGroupConfig);

            // Controls
            GroupControlCreatorManager.Instance.addFactory("StageSelect", StageSelectCreator.Instance);
            GroupControlCreatorManager.Instance.addFactory("HighScores", LeveledHighScoresCreator.Instance);
        }

        public override GroupControlElement CreateGroupControl(GroupControl control, Group group)
        {
            // HighScores and StageSelect are matched before the group is checked, so they get the
            // same node in any group; the casts expect the control to be of the matching class.
            switch (control.ControlType)
            {
                case "HighScores":
                    return new LeveledHighScoresNode((LeveledHighScores)control);

                case "StageSelect":
                    return new StageSelectNode((StageSelect)control);
            }
            // Selector and Button get menu-style items only in MainMenuGroup and settings-style
            // items elsewhere; any other type falls through to the base.
            if (group.Id == "MainMenuGroup")
            {
                switch (control.ControlType)
                {
                    case "Selector":
                        return new MenuSelectorItem((Selector)control);
                    case "Button":
                        return new MenuButtonItem((Button)control);
                }
            }
            else
            {
                switch (control.ControlType)
                {
                    case "Selector":
                        return new SettingsSelectorItem((Selector)control);
                    case "Button":
                        return new SettingsButtonItem((Button)control);
                }
            }
            return base.CreateGroupControl(control, group);
        }

        public override DialogNode CreateDialog(Layout layout)
        {
            return new GameDialogNode(layout.ActiveDialog);
        }

        public override GroupNode CreateGroup(Group group)
        {
            GroupNode node = base.CreateGroup(group);
            if (group.Id == "MainMenuGroup")
            {
                node.VerticalMode = GroupNode.VerticalLayout.Top;
                // The node is offset by -0.35 of the pseudo back buffer width in x and by +0.2 of
                // its height in y.
                node.Transform.Translation = new Vector3(-(Quasar.Elements.Cameras.Camera2D.PseudoBackBufferWidth * 0.35f),
                    Quasar.Elements.Cameras.Camera2D.PseudoBackBufferHeight * 0.2f, 0);
            }
            return node;
        }

        public override Quasar.Element CreateControl(Quasar.GUI.Control control)
        {
            switch (control.ControlType)
            {
                case "StageLoader":
                    // StageLoader controls get no element here.
                    return null;
            }
            return base.CreateControl(control);
        }

        static Quasar.Meshes.Text.BitmapFont menuFont = null;

        protected override void CreateElement(Layout layout, LayoutElement element)
        {
            // Only the title element is added, and the base CreateElement is not called.
            element.addChild(new ANLayoutTitle(layout));
        }
    }
}
