/*
 * Persistent campaign data built around a CampaignGameConfig. Each round gets a new
 * CampaignGameData, so round counters start over every time.
 */
using Inflamous.Logic.Mode;
using Quasar.GameUtils.Logic.Mode;
using Inflamous.Logic.Mode.Campaign.Solo;

namespace Inflamous.Logic.Mode.Campaign
{
    class CampaignPersistentGameData : SimplePersistentGameData<CampaignGameConfig>
    {
        public CampaignPersistentGameData(CampaignGameConfig config) : base(config) { }

        protected override GameData DoPrepareNextRound()
        {
            return new CampaignGameData(this);
        }
    }
}
