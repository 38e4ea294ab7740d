/*
 * Builds a stage background as one post-process pass that draws the BGPattern texture with the
 * StageBG shader. The pass is tinted with a random hue at saturation 0.5 and value 1, so each new
 * scene gets a different color.
 */
using System;
using Microsoft.Xna.Framework;
using Quasar.Scenes;
using Quasar.Global;
using Quasar.Items;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Materials;
using Quasar.Shaders;
using Quasar.Effects;
using Quasar.Textures;
using Quasar.Particles;
using Quasar.Particles.Emitters;
using Quasar.Xml;

namespace Inflamous.Scenes
{
    class StageBGScene : PostprocessScene
    {
        public StageBGScene()
        {
            Postprocess pp = new Postprocess(TextureManager.Textures["BGPattern"], ShaderManager.Shaders["StageBG"]);
            pp.Diffuse = GameMath.HSVtoRGB(new Vector3(GameMath.Random.NextFloat(), 0.5f, 1));
            Add(pp);
        }
    }
}
