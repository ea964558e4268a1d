/*
 * A factory building with a friendliness level that starts at 1.
 */
using meldenex.data.location;
using meldenex.resources;

namespace meldenex.industry
{
	public class TaskBuilding : FactoryBuilding
	{
		public int friendliness;

		public TaskBuilding(Tile tile, FactoryResource resource) : base(tile, resource)
		{
			friendliness = 1;
		}
	}
}
