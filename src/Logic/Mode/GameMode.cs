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
        /// <summary>
        /// The trailing comma is allowed in C# and makes it easy to add further modes.
        /// </summary>
        CampaignCoop,
    }
}
