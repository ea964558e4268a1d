/*
 * A track building named Tracks followed by its id.
 */
using meldenex.data.location;

namespace meldenex.industry.transport
{
	public class TrainTracks : Building
	{
		public TrainTracks(Tile tile) : base(tile)
		{
			name = "Tracks" + id;
			type = BuildingType.Tracks;
		}
	}
}
