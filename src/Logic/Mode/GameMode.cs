using Microsoft.Xna.Framework;
namespace Inflamous.Logic.Mode
{
    /// <summary>
    /// Enumerates the individual game modes supported by the game
    /// </summary>
    enum GameMode
    {
        // Campaign
        CampaignSolo,
        CampaignCoop,
    }
}
