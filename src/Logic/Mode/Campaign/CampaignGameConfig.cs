/*
 * Base setup for campaign modes. It holds the chosen level for each instance and a shared count of
 * unlocked levels, which GameConfig saves and restores. It also supplies campaign persistent data.
 */
using Microsoft.Xna.Framework;

using Quasar.GameUtils.Logic.Mode;

namespace Inflamous.Logic.Mode.Campaign
{
	abstract class CampaignGameConfig : BaseGameConfig
	{
		static int unlockedLevels = 1;
		public static int UnlockedLevels
		{
			get { return unlockedLevels;  }
			set { unlockedLevels = value; }
		}


		uint level;
		public uint Level
		{
			get { return level;  }
			set { level = value; }
		}


		protected CampaignGameConfig(GameMode gameMode)
			: base(gameMode)
		{
		}



		public override PersistentGameData SetupPersistentData()
		{
			return new CampaignPersistentGameData(this);
		}
	}
}
