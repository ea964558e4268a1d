using meldenex.data.location;

namespace meldenex.industry
{
	public class UnlockBuilding : Building
	{
		public UnlockBuilding(Tile tile) : base(tile)
		{
			type = BuildingType.Unlock;
			name = "Unlock";
		}

		// Exploring the area behind it costs a key.
		public void Explore()
		{
			Map map = tile.area.map;
			if (map.keys < 1)
			{
				return;
			}

			map.keys--;
			(map as StoryMap).ExploreArea(tile.area);
		}
	}
}
