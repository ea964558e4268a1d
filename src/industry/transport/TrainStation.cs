/*
 * A track building typed as a station; its name replaces the base Tracks name with Station plus
 * the id.
 */
using meldenex.data.location;

namespace meldenex.industry.transport
{
	public class TrainStation : TrainTracks
	{
		public TrainStation(Tile tile) : base(tile)
		{
			name = "Station" + id;
			type = BuildingType.Station;
		}
	}
}
