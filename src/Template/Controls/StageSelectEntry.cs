using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Render;
using Quasar.Meshes.Basic;
using Quasar.Tasks;
using Quasar.Animations;
using Quasar.GUI;
using Quasar;
using Quasar.Utils;
using Quasar.Input;
using Quasar.Input.Sources;
namespace Inflamous.Template.Controls
{
    /// <summary>
    /// Handler delegate
    /// </summary>
    delegate void StageSelectHandler(StageSelect stageSelect, int stageIndex);
}
