/*
 * Draws a victims gauge made of an icon, a full-width alive bar, an on-fire bar, a dead bar and a
 * foreground overlay, added in that order. Each update counts dead, burning and living victims
 * from the stage. It resizes the dead and on-fire bars to their shares, both growing from the
 * gauge's left edge over the alive bar. The displayed widths are kept between frames and moved
 * toward their targets through GameMath.Damping, so the bars animate instead of jumping.
 */
using Microsoft.Xna.Framework;

using Quasar;
using Quasar.Textures;
using Quasar.Meshes;
using Quasar.Global;
using Quasar.Audios;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Elements.Cameras;

namespace Inflamous.Items.Game.HUD
{
    class VictimsBar : RenderItem
    {
        Sized2DRectangleMesh iconMesh;
        BorderedRectangle deadBar;
        BorderedRectangle onFireBar;
        BorderedRectangle aliveBar;
        Sized2DRectangleMesh fgBar;
        Inflamous.Logic.Stage stage;

        public VictimsBar(Inflamous.Logic.Stage stage)
        {
            this.stage = stage;

            this.iconMesh = new Sized2DRectangleMesh(new Vector2(64), TextureManager.Textures["HUD/VictimsBarIcon"]);
            iconMesh.Offset = new Vector2(-288, 0);
            this.addMesh(iconMesh);

            // Each bar is 256 wide and centred at x = -128, so it spans -256 to 0. The icon sits
            // further left, at -288.
            this.aliveBar = new BorderedRectangle(TextureManager.Textures["HUD/VictimsBarAlive"], new Vector2(256, 64), new float[] { 24, 32, 24, 32 });
            aliveBar.Offset = new Vector2(-128, 0);
            this.addMesh(aliveBar);

            this.onFireBar = new BorderedRectangle(TextureManager.Textures["HUD/VictimsBarOnFire"], new Vector2(256, 64), new float[] { 24, 32, 24, 32 });
            onFireBar.Offset = new Vector2(-128, 0);
            this.addMesh(onFireBar);

            this.deadBar = new BorderedRectangle(TextureManager.Textures["HUD/VictimsBarDead"], new Vector2(256, 64), new float[] { 24, 32, 24, 32 });
            deadBar.Offset = new Vector2(-128, 0);
            this.addMesh(deadBar);

            this.fgBar = new Sized2DRectangleMesh(new Vector2(256, 64), TextureManager.Textures["HUD/VictimsBarFG"]);
            fgBar.Offset = new Vector2(-128, 0);
            this.addMesh(fgBar);
        }
        float deadWidth;
        float onFireWidth;
        protected override void DoUpdate()
        {
            int deadVictims = stage.VictimsDead;
            int onFireVictims = 0;
            // The total is the stage's dead count plus every victim in the list that is not dead.
            // Dead entries in Victims are therefore not counted twice.
            int maxVictims = deadVictims;

            foreach (var victim in stage.Victims)
            {
                if (!victim.IsDead)
                {
                    if (victim.IsOnFire)
                    {
                        onFireVictims++;
                    }

                    maxVictims++;
                }
            }

            #region Update dead width
            // Shares are spread over 208 units. For example, with 2 dead and 6 living, 1 of them
            // on fire, the total is 8. The dead target is 208*2/8 = 52, and the on-fire target is
            // 208*3/8 = 78, because it includes the dead.
            float targetDeadWidth = (208 * deadVictims) / ((float)maxVictims);
            #endregion

            #region Update on fire width
            float targetOnFireWidth = (208 * (onFireVictims + deadVictims)) / ((float)maxVictims);
            #endregion

            // Any non-zero share gets 48 added, so the example targets become 100 and 126. With
            // every victim dead, a target reaches 208 + 48 = 256, the full bar width.
            if (targetDeadWidth > 0)
            {
                targetDeadWidth += 48;
            }

            if (targetOnFireWidth > 0)
            {
                targetOnFireWidth += 48;
            }

            deadWidth = GameMath.Damping(deadWidth, targetDeadWidth, 0.97f);
            onFireWidth = GameMath.Damping(onFireWidth, targetOnFireWidth, 0.97f);

            // round it
            if (deadWidth > 0 && deadWidth < 48)
            {
                if (targetDeadWidth == 0)
                {
                    deadWidth = 0;
                }
                else
                {
                    deadWidth = 48;
                }
            }

            if (onFireWidth > 0 && onFireWidth < 48)
            {
                if (targetOnFireWidth == 0)
                {
                    onFireWidth = 0;
                }
                else
                {
                    onFireWidth = 48;
                }
            }

            deadBar.Size = new Vector2(deadWidth, 64);
            // An offset of -256 plus half the width keeps the left edge at -256. For example, a
            // width of 100 gives a centre of -206, so the bar covers -256 to -156.
            deadBar.Offset = new Vector2(-128 - 128 + deadWidth * 0.5f, 0);

            onFireBar.Size = new Vector2(onFireWidth, 64);
            onFireBar.Offset = new Vector2(-128 - 128 + onFireWidth * 0.5f, 0);
            base.DoUpdate();
        }
    }

}
