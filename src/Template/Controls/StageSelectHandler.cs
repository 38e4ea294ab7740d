using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Render;
using Quasar.GUI;
using Quasar;
using Quasar.Input;
namespace Inflamous.Template.Controls
{
    /// <summary>
    /// Handler delegate
    /// </summary>
    delegate void StageSelectHandler(StageSelect stageSelect, int stageIndex);
}
