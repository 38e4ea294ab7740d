/*
 * Stores the game's settings in the "General" section of an XML config file, through one static
 * instance built by the static constructor. The constructor registers each parameter with its
 * default value, and the static members read or write that instance's items or call its Save and
 * Load. Gather copies the live audio, language, gamepad and campaign values into the items, and
 * Apply pushes the item values back into those same systems. Both are overrides of ConfigFile
 * hooks, so the base class decides when they run.
 */
using Inflamous.Logic.Mode.Campaign;
using Quasar;
using Quasar.GameUtils.Config;
using Quasar.Input;
using Quasar.Language;

namespace Inflamous.Config
{
	class GameConfig : ConfigFile
	{
		const string GENERAL = "General";
		const string VERSUS = "Versus";

		const string LANGUAGE = "Language";
		const string SOUND_VOLUME = "Sound";
		const string MUSIC_VOLUME = "Music";
		const string HIGHSCORES_WARNING_SHOWN = "HighScoresWarningShown";
		const string VIBRATION_ENABLED = "Vibration";
		const string CAMPAIGN_MAX_LEVEL = "CampaignMaxLevel";

		/// <summary>
		/// Set by the static constructor, so it already exists before any static property or method
		/// below touches it.
		/// </summary>
		static GameConfig instance;
		public static GameConfig Instance
		{
			get { return instance; }
		}

		static GameConfig()
		{
			instance = new GameConfig();
		}

		

		public GameConfig()
			: base("config.xml", "Config")
		{
			ConfigSection general = new ConfigSection(GENERAL);
			general.AddItem(ConfigParameter.CreateFloatParameter(SOUND_VOLUME, 0.8f));
			general.AddItem(ConfigParameter.CreateFloatParameter(MUSIC_VOLUME, 0.6f));
			// The default language is whatever LanguageManager reports when the instance is built.
			general.AddItem(ConfigParameter.CreateStringParameter(LANGUAGE, LanguageManager.Language));
			general.AddItem(ConfigParameter.CreateBoolParameter(HIGHSCORES_WARNING_SHOWN, false));
			general.AddItem(ConfigParameter.CreateBoolParameter(VIBRATION_ENABLED, true)); 
			// The default of 1 matches the starting value of CampaignGameConfig.UnlockedLevels.
			general.AddItem(ConfigParameter.CreateIntParameter(CAMPAIGN_MAX_LEVEL, 1));
			AddItem(general);
		}

		

		public static bool HighScoresWarningShown
		{
			get { return instance.GetSectionItem(GENERAL).GetItem<bool>(HIGHSCORES_WARNING_SHOWN).Value;  }
			set { instance.GetSectionItem(GENERAL).GetItem<bool>(HIGHSCORES_WARNING_SHOWN).Value = value; }
		}

		/// <summary>
		/// Sets only the stored item; Gamepad.VibrationEnabled is changed from it only in Apply.
		/// </summary>
		public static bool VibrationEnabled
		{
			get { return instance.GetSectionItem(GENERAL).GetItem<bool>(VIBRATION_ENABLED).Value;  }
			set { instance.GetSectionItem(GENERAL).GetItem<bool>(VIBRATION_ENABLED).Value = value; }
		}


		/// <summary>
		/// Sets the flag and saves right away. Gather never writes this item, so the value set here
		/// is the one that ends up in the file.
		/// </summary>
		public static void HighScoresWarningIsShown()
		{
			HighScoresWarningShown = true;
			instance.Save();
		}


		public static void SaveConfig()
		{
			instance.Save();
		}

		public static void LoadConfig()
		{
			instance.Load();
		}


		/// <summary>
		/// Copies the live settings into the config items; called before writing, so the file
		/// matches current state.
		/// </summary>
		protected override void Gather()
		{
			instance.GetSectionItem(GENERAL).GetItem<float>(MUSIC_VOLUME).Value = Audio.MusicVolume;
			instance.GetSectionItem(GENERAL).GetItem<float>(SOUND_VOLUME).Value = Audio.SoundVolume;
			instance.GetSectionItem(GENERAL).GetItem<string>(LANGUAGE).Value = LanguageManager.Language;
			instance.GetSectionItem(GENERAL).GetItem<bool>(VIBRATION_ENABLED).Value = Gamepad.VibrationEnabled;
			instance.GetSectionItem(GENERAL).GetItem<int>(CAMPAIGN_MAX_LEVEL).Value = CampaignGameConfig.UnlockedLevels;
		}

		/// <summary>
		/// This is the reverse of Gather over the same five items: the stored values overwrite
		/// audio volumes, language, gamepad vibration and the unlocked campaign level count.
		/// </summary>
		protected override void Apply()
		{
			Audio.MusicVolume = instance.GetSectionItem(GENERAL).GetItem<float>(MUSIC_VOLUME).Value;
			Audio.SoundVolume = instance.GetSectionItem(GENERAL).GetItem<float>(SOUND_VOLUME).Value;
			LanguageManager.Language = instance.GetSectionItem(GENERAL).GetItem<string>(LANGUAGE).Value;
			Gamepad.VibrationEnabled = instance.GetSectionItem(GENERAL).GetItem<bool>(VIBRATION_ENABLED).Value;
			CampaignGameConfig.UnlockedLevels = instance.GetSectionItem(GENERAL).GetItem<int>(CAMPAIGN_MAX_LEVEL).Value; ;
		}
	}
}
