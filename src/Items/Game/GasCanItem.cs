/*
 * Shows a gas can by loading the gas pump model definition into this item and placing it, once, at
 * the can's world position.
 */
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;

using Inflamous.Logic;
using Quasar;
using Quasar.Elements;
using Quasar.Meshes;
using Quasar.Textures;

namespace Inflamous.Items.Game
{
	class GasCanItem : RenderItem
	{
		GasCan gasCan;

		public GasCanItem(GasCan gasCan)
		{
			this.gasCan = gasCan;

			Quasar.Xml.ModelLoader.LoadModelDefinition("Pieces/GasPumpModel", this);
			this.Transform.Translation = gasCan.WorldPosition;
		}
	}
}
