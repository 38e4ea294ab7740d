/*
 * Shows elapsed stage time on the HUD beside a clock icon. Each update turns the stage timer into
 * a whole count, fixed at 0 while the stage is starting, and rewrites the text mesh only when that
 * count changes.
 */
#region Using Statements
using Quasar.Global;
using Quasar.Items._2D;
using Quasar.Textures;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Meshes.Text;
using Quasar.GameUtils.Template;
using Quasar.Meshes;
using Microsoft.Xna.Framework;
using Inflamous.Logic;
using Quasar;
#endregion

namespace Inflamous.Items.Game.HUD
{
    class TimeBar : RenderItem
    {
        TextMesh text;
        private Stage stage;

        public TimeBar(Stage stage)
        {
            this.stage = stage;

            text = new TextMesh(GameTemplate.TitleFont, new TextDrawProperties(new Vector2(72, 10), HorizontalAlignment.Left), 16, true);
            addMesh(text);

            Sized2DRectangleMesh borderRect = new Sized2DRectangleMesh(new Vector2(64), TextureManager.Textures["HUD/Clock"]);
            borderRect.Offset = new Vector2(32, 0);

            addMesh(borderRect);
        }

        int lastTime = 0;
        protected override void DoUpdate()
        {
            int time;

            if (stage.StageState == StageState.Starting)
                time = 0;
            else
                time = (int)(stage.Timer.TimeSince(stage.StageStartTime) / 100);

            // Don't alway recreate this mesh.
            if (lastTime != time || lastTime == 0)
            {
                // The count is the elapsed value divided by 100 and truncated, and the text shows
                // it divided by 10, so a count of 123 reads 12.3. A count of 0 rewrites the text
                // on every update, which also fills the empty mesh on the first one.
                lastTime = time;
                text.StringBuilder.Length = 0;
                text.StringBuilder.AppendNumber(time / 10.0f, 1);
            }

            base.DoUpdate();
        }
    }
}
