/*
 * Follows the stage's player with a perspective camera. The followed point is clamped inside the
 * level, and both the eye and the look target are eased toward it every frame. When the player
 * dies, the view drifts slowly to a side angle. The camera shakes after a player explosion and
 * while start-button presses build up during the Starting state.
 */
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using Inflamous.Logic;
using Quasar;
using Quasar.Elements;
using Quasar.Global;
using Quasar.Input;

namespace Inflamous.Items.Game
{
	class GameCamera : Camera
	{
		Stage stage;

		Vector3 cameraPos;
		Vector3 targetPos;

		Vector3 cameraDamp;
		Vector3 targetDamp;

		float tremble;

		public GameCamera(Stage stage)
		{
			this.stage = stage;
			this.projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, Engine.AspectRatio, 0.1f, 10000);

			stage.Player.OnExplode += Player_OnExplode;
		}

		void Player_OnExplode(Player player)
		{
			this.tremble = 0.8f;
		}



		protected override void DoUpdate()
		{
			Vector3 targetPosition = stage.Player.WorldPosition;
			// Keeps the followed point 3 units from the X edges; Z runs negative into the level,
			// so it is clamped to the range from -LevelSize.Y + 2 to -2.
			targetPosition.X = GameMath.Clamp(3f, stage.LevelDefinition.LevelSize.X - 3f, targetPosition.X);
			targetPosition.Z = GameMath.Clamp(-stage.LevelDefinition.LevelSize.Y + 2f, -2f, targetPosition.Z);

			// A zero position marks the first frame, so the camera snaps to the target instead of
			// sliding in from the origin.
			if (cameraPos == Vector3.Zero) // new
			{
				cameraPos = targetPosition;
			}
			else // damp
			{
				// Keeps 96.5% of the previous position and moves 3.5% toward the target per frame;
				// the look target below moves faster, at 5%.
				cameraPos = Vector3.Lerp(targetPosition, cameraPos, 0.965f);
			}

			if (targetPos == Vector3.Zero) // new
			{
				targetPos = targetPosition;
			}
			else // damp
			{
				targetPos = Vector3.Lerp(targetPosition, targetPos, 0.95f);
			}

			if (stage.Player.IsAlive)
			{
				cameraDamp = cameraPos + new Vector3(0, 6, 6.25f);
				targetDamp = targetPos + new Vector3(0, 0, -1.5f);

				this.cameraTransform.Matrix = Matrix.CreateLookAt(cameraDamp, targetDamp, Vector3.Up);
			}
			else
			{
				// After death the eye and target ease 1% per frame toward a raised side offset
				// instead of jumping to it.
				cameraDamp = Vector3.Lerp(cameraPos + new Vector3(-3, 5, 3.25f), cameraDamp, 0.99f);
				targetDamp = Vector3.Lerp(targetPos + new Vector3(0, 0, -2.5f), targetDamp, 0.99f);

				this.cameraTransform.Matrix = Matrix.CreateLookAt(cameraDamp, targetDamp, Vector3.Up);
			}


			if (stage.StageState == StageState.Starting)
			{
				// Shake grows with the start presses; for example, 3 of 6 needed presses sets
				// tremble to 0.5 before damping.
				tremble = (float)stage.StartButtonPresses / stage.StartButtonPressesNeeded;
			}

			tremble = GameMath.Damping(tremble, 0, 0.95f);

			if (tremble > 0.01f)
			{
				// The random jitter is scaled by tremble and 0.25, and it is skipped once tremble
				// falls to 0.01 or below.
				this.cameraTransform.Translation += (new Vector3(0.5f) - GameMath.RandomVector3()) * tremble * 0.25f;
			}

			base.DoUpdate();
		}
	}
}
