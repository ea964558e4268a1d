/*
 * Links a source extractor to a target building through two stations, with an on/off switch.
 */
namespace meldenex.industry.transport
{
	public class TrainStop
	{
		public ExtractorBuilding source;
		public Building target;
		public bool enabled;

		public TrainStation sourceStation;
		public TrainStation targetStation;
	}
}
