/*
 * Pairs two text meshes so a high-score row's gamertag and score are stored and passed together.
 */
namespace Inflamous.Template.Controls
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Quasar.Render;
    using Quasar.Meshes.Text;
    using Quasar.GUI;
    using Quasar;

    /// Struct containing gamertag and score meshes
    struct HighScoreEntry
    {
        public TextMesh gamertag;
        public TextMesh score;
    }
}
