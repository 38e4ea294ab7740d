/*
 * A post-process scene that draws a texture through the "ANFinal" shader. The `Color` setter
 * writes straight into the post-process diffuse value, so the tint can change while the scene is
 * running. The two-argument constructor also stores a stage, and the single-argument form passes
 * null for it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Quasar;
using Quasar.Global;
using Quasar.GUI;
using Quasar.GameUtils;
using Quasar.Meshes;
using Quasar.Meshes.Text;
using Quasar.Scenes;
using Quasar.Shaders;

using Inflamous.Logic;

namespace Inflamous.Scenes
{
    class ANFinalScene : PostprocessScene
    {
        Stage stage;

        public Vector3 Color
        {
            // Has no getter. Each assignment replaces the shader's diffuse tint immediately.
            set { this.PostProcess.Diffuse = value; }
        }

        public ANFinalScene(Texture2D texture)
            : this(texture, null)
        {
        }

        public ANFinalScene(Texture2D texture, Stage stage)
            : base(texture, ShaderManager.Shaders["ANFinal"])
        {
            this.stage = stage;
        }

        public override void Update ()
        {
            base.Update();
        }
    }
}
