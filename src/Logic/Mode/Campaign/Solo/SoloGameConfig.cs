/*
 * Sets up a one-player campaign: SetPlayer stores the controller index and player id 0 as the
 * single entry of the lists the base class reads. Calling SetPlayer again replaces that entry
 * instead of adding one. PlayerIndex falls back to PlayerIndex.One while the list is empty.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;

namespace Inflamous.Logic.Mode.Campaign.Solo
{
	class SoloGameConfig : CampaignGameConfig
	{
		List<PlayerIndex> indices = new List<PlayerIndex>();
		List<uint> playerIds = new List<uint>();
		uint playerId;

		public SoloGameConfig(PlayerIndex index)
			: base(GameMode.CampaignSolo)
		{
			SetPlayer(index);
		}


		public override List<PlayerIndex> PlayerIndices
		{
			get { return indices;  }
		}

		public PlayerIndex PlayerIndex
		{
			get
			{
				if (indices.Count == 0)
					return PlayerIndex.One;

				return indices[0];
			}
		}

		public override List<uint> PlayerIds
		{
			get { return playerIds;  }
		}

		public uint PlayerId
		{
			get { return playerId;  }
		}

		public void SetPlayer(PlayerIndex index)
		{
			if (indices.Count == 0)
				indices.Add(index);
			else indices[0] = index;

			if (playerIds.Count == 0)
				playerIds.Add(0);
			else playerIds[0] = 0;

			playerId = 0;
		}


		public override void Dispose()
		{
			base.Dispose();
		}
	}
}
