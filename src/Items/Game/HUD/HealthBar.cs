/*
 * Draws the HUD health bar as an icon, a background bar, a fill bar and a frame, added in draw
 * order. Each update resizes the fill from the fraction of health the player has left.
 */
using Microsoft.Xna.Framework;

using Inflamous.Logic;
using Quasar;
using Quasar.Meshes;
using Quasar.Textures;

namespace Inflamous.Items.Game.HUD
{
	class HealthBar : RenderItem
	{
		Sized2DRectangleMesh iconMesh;
		BorderedRectangle healthBar;
		BorderedRectangle bgBar;

		Sized2DRectangleMesh fgBar;
		Stage stage;

		public HealthBar(Stage stage)
		{
			this.stage = stage;

			iconMesh = new Sized2DRectangleMesh(new Vector2(64, 64), TextureManager.Textures["HUD/HealthIcon"]);
			iconMesh.Offset = new Vector2(- 288, 0);
			this.addMesh(iconMesh);


			this.bgBar = new BorderedRectangle(TextureManager.Textures["HUD/VictimsBarAlive"], new Vector2(256, 64), 
				17, 32, 17, 32);
			bgBar.Offset = new Vector2(-128, 0);
			this.addMesh(bgBar);

			this.healthBar = new BorderedRectangle(TextureManager.Textures["HUD/VictimsBarDead"], new Vector2(256, 64),
				17, 32, 17, 32);
			healthBar.Offset = new Vector2(-128, 0);
			this.addMesh(healthBar);

			this.fgBar = new Sized2DRectangleMesh(new Vector2(256, 64), TextureManager.Textures["HUD/VictimsBarFG"]);
			fgBar.Offset = new Vector2(- 128, 0);
			this.addMesh(fgBar);
		}


		protected override void DoUpdate()
		{
			// With half health, proc is 0.5 and toMove is 111 + 34 = 145; the offset becomes -256
			// + 72.5 = -183.5, so the fill's left edge stays at -256.
			float proc = this.stage.Player.HealthLeft / GameGlobals.PlayerHealth;
			float toMove = 222f * proc;
			// The 34-pixel border stub is added only when health remains, so at zero health the
			// fill has zero width.
			if (toMove > 0)
				toMove += 34f;

			// 256 => 256 - 34 => 222
			healthBar.Size = new Vector2(toMove, 64);
			healthBar.Offset = new Vector2(-256 + toMove * 0.5f, 0);

			base.DoUpdate();
		}
	}
}
