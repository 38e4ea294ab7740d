/*
 * Draws the HUD flame meter and keeps it in step with the player's remaining flame. The
 * constructor stacks an icon, a background bar, a resizable fill bar, a foreground overlay and a
 * loaded particle system, in that order. Each DoUpdate reads Player.FlameLeft as a fraction of
 * PlayerFlameLength. It then sizes the fill bar from the left and moves, widens and scales the
 * fire emitter's birth rate over the filled part.
 */
using Microsoft.Xna.Framework;
using Quasar;
using Quasar.Global;
using Quasar.Meshes;
using Quasar.Particles;
using Quasar.Particles.Emitters;
using Quasar.Textures;
using Inflamous.Logic;

namespace Inflamous.Items.Game.HUD
{
    class FlameBar : RenderItem
    {
        private Sized2DRectangleMesh iconMesh;
        private BorderedRectangle flameBar;
        private BorderedRectangle bgBar;
        private Sized2DRectangleMesh fgBar;
        private RectangleEmitter fireEmitter;
        private Stage stage;
        public FlameBar(Stage stage)
        {
            this.stage = stage;

            iconMesh = new Sized2DRectangleMesh(new Vector2(64), TextureManager.Textures["HUD/FlameBarIcon"]);
            iconMesh.Offset = new Vector2(-288, 0);
            addMesh(iconMesh);

            bgBar = new BorderedRectangle(TextureManager.Textures["HUD/VictimsBarAlive"], new Vector2(256, 64),
                new float[] {
                    17,
                    32,
                    17,
                    32
                });
            bgBar.Offset = new Vector2(-128, 0);
            addMesh(bgBar);

            flameBar = new BorderedRectangle(TextureManager.Textures["HUD/FlameBar"], new Vector2(256, 64),
                new float[] {
                    17,
                    32,
                    17,
                    32
                });
            flameBar.Offset = new Vector2(-128, 0);
            addMesh(flameBar);

            fgBar = new Sized2DRectangleMesh(new Vector2(256, 64), TextureManager.Textures["HUD/VictimsBarFG"]);
            fgBar.Offset = new Vector2(-128, 0);
            addMesh(fgBar);

            ParticleSystem hudFire = ParticleSystem.Load("HUDFire");
            // The "Fire" emitter is kept so DoUpdate can reshape it each frame.
            fireEmitter = hudFire.Emitters["Fire"] as RectangleEmitter;
            addChild(hudFire);
        }

        protected override void DoUpdate()
        {
            // Player clamps FlameLeft to 0..PlayerFlameLength, so the ratio stays in 0..1.
            float flameRatio = stage.Player.FlameLeft / GameGlobals.PlayerFlameLength;

            //emitter
            float xSize = 222 * flameRatio;
            fireEmitter.width = xSize;
            // Centres the emitter on the filled span, whose left edge sits at -239. At half flame,
            // xSize is 111 and the centre is -183.5.
            fireEmitter.transform.Translation = new Vector3(-239 + xSize * 0.5f, 4, 0);
            // At a ratio of 0 the birth rate is 0, so no particles appear when the flame is empty.
            fireEmitter.birthRate = 60 * flameRatio;

            //bar
            if (xSize > 0) xSize += 34;
            // Any non-zero fill gets 34 extra units, and an empty fill collapses to width 0. At
            // full flame, 222 + 34 = 256 matches the background width.
            flameBar.Size = new Vector2(xSize, 64);
            // The offset keeps the bar's left edge fixed at -256. At full width the centre is
            // -128, the same as bgBar.
            flameBar.Offset = new Vector2(-256 + xSize * 0.5f, 0);

            //other stuff
            base.DoUpdate();
        }
    }
}
