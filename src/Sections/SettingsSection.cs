/*
 * Sets up a settings menu with sound volume, music volume and vibration selectors, found by group
 * paths in the layout. The volume selectors offer eleven steps from 0% to 100% and apply each
 * change at once. The vibration selector only gives a test rumble when changed. Its value is
 * applied to Gamepad, and the config saved, in GoBack, which every cancel route and every selector
 * interaction calls.
 */
using System;
using Quasar;
using Quasar.GameUtils.Game;
using Quasar.GameUtils.Sections;
using Quasar.GUI;
using Quasar.GUI.Controls;
using Quasar.GUI.Controls.GroupControls;
using Quasar.Global;
using Quasar.Language;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Quasar.Input;
using Inflamous.Config;
using Microsoft.Xna.Framework.GamerServices;

namespace Inflamous.Sections
{
    class SettingsSection : GUISection
    {
        #region CONSTS

        /// <summary>
        /// Controls are looked up by "group/control" paths built from these constants, so they must
        /// match the names in the layout definition.
        /// </summary>
        private const String MainGroup = "MainMenuGroup";
        private const String AudioVolumeSelector = MainGroup + "/" + "Audio";
        private const String MusicVolumeSelector = MainGroup + "/" + "Music";
        private const String VibrationSelector = MainGroup + "/" + "Vibration";

        #endregion

        #region CONSTRUCTION

        /// <summary>
        /// Every exit path goes through GoBack, which always returns to Extras.
        /// </summary>
        public SettingsSection() : base((uint)ESections.SETTINGS, "Settings")
        {
            Engine.Game.AddExtraSection(BGSection.Instance);
            FillVolumes();
            FillVibration();

            Layout.OnCancel += OnCancel;
            RegisterGroupCancelEvent(MainGroup, OnCancel);
        }

        void FillVibration()
        {
            Selector selVib = Layout.GetControl(VibrationSelector) as Selector;
            // Interacting with the selector exits the section instead of confirming a value.
            selVib.OnInteraction += OnCancel;
            selVib.OnChange += OnVibrationChange;
            selVib.addOption(0, LanguageManager.Texts["OFF"]);
            selVib.addOption(1, LanguageManager.Texts["ON"]);
            // The two options map to GameConfig.VibrationEnabled as 0 for off and 1 for on.
            selVib.CurrentOption = GameConfig.VibrationEnabled ? 1 : 0;
        }

        void OnVibrationChange(Selector selectorChanged, int selection, String value)
        {
            // The test rumble plays only when vibration is turned on and exactly one player index
            // is active, so it is skipped when the player is unclear.
            if (selection == 1 && PlayerIndices.Count == 1)
            {
                Gamepad.Instance(PlayerIndices[0]).vibrateFor(0.4f, 0.4f, 333);
            }
        }

        void FillVolumes()
        {
            Selector selAudio = Layout.GetControl(AudioVolumeSelector) as Selector;
            selAudio.OnInteraction += OnCancel;
            if (selAudio == null) return;
            
            Selector selMusic = Layout.GetControl(MusicVolumeSelector) as Selector;
            selMusic.OnInteraction += OnCancel;
            if (selMusic == null) return;
            
            // Option index i has the label i*10 percent, so there are 11 options from 0% to 100%.
            for (int i = 0; i <= 10; ++i)
            {
                selAudio.addOption(i, (i * 10).ToString() + "%");
                selMusic.addOption(i, (i * 10).ToString() + "%");
            }
            // A volume becomes an option index by multiplying by 10 and truncating. For example,
            // 0.5 maps to option 5.
            selAudio.CurrentOption = (int)(Audio.SoundVolume * 10);
            selMusic.CurrentOption = (int)(Audio.MusicVolume * 10);
            
            // The change handlers are attached only after the starting options are set, so setting
            // those options here can't call them.
            selAudio.OnChange += SetAudioVolume;
            selMusic.OnChange += SetMusicVolume;
        }

        void OnCancel(Button buttonPressed, PlayerIndex whoPressed)
        {
            GoBack();
        }
        void SetAudioVolume(Selector selectorChanged, int selection, String value)
        {
            // This is the reverse of the index mapping. For example, selection 7 sets a volume of
            // 0.7.
            Audio.SoundVolume = selection * 0.1f;
        }
        void SetMusicVolume(Selector selectorChanged, int selection, String value)
        {
            Audio.MusicVolume = selection * 0.1f;
            // The media player volume is changed only when the game controls playback, and
            // Audio.MusicVolume is stored either way.
            if (MediaPlayer.GameHasControl)
            {
                MediaPlayer.Volume = Audio.MusicVolume;
            }
        }

        /// <summary>
        /// The OnCancel overloads fit the group, layout and button delegate signatures, and all of
        /// them end in GoBack.
        /// </summary>
        bool OnCancel(Group g, PlayerIndex whoPressed)
        {
            GoBack();
            return true;
        }

        bool OnCancel(Layout layout, PlayerIndex whoPressed)
        {
            GoBack();
            return true;
        }

        void GoBack()
        {
            // Vibration takes effect only here, on exit, read from the selector's current option.
            // It is set before SaveConfig, and the next section is requested last.
            Selector selVib = Layout.GetControl(VibrationSelector) as Selector;
            Gamepad.VibrationEnabled = selVib.CurrentOption == 1;
            GameConfig.SaveConfig();
            Engine.Game.NextGameSectionId = (uint)ESections.EXTRAS;
        }
        #endregion

        #region MAIN LOOP

     

        public override void  MainLoop()
        {
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                gamer.Presence.PresenceMode = GamerPresenceMode.GameplayMenuSettings;
            }
 	        base.MainLoop();
        }
        public override void Dispose()
        {
            Engine.Game.RemoveExtraSection(BGSection.Instance);
            base.Dispose();
        }
        #endregion
    }
}
