namespace Inflamous.Template.Controls
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Quasar.Render;
    using Quasar.Meshes.Text;
    using Quasar.Tasks;
    using Quasar.Animations;
    using Quasar.GUI;
    using Quasar;
    using Quasar.Utils;

    /// Struct containing gamertag and score meshes
    struct HighScoreEntry
    {
        /// <summary>
        /// Two text meshes drawn together as one row in the high score list.
        /// </summary>
        public TextMesh gamertag;
        public TextMesh score;
    }
}
