using meldenex.data;
using meldenex.data.location;
using meldenex.resources;

namespace meldenex.industry
{
	public class Metropolis : TaskBuilding
	{
		public long engineers;

		public Metropolis(Tile tile) : base(tile, new FactoryResource(ResourceType.Engineer, 1, 1, 1, 1))
		{
			throw new System.NotImplementedException();
		}

		public void LoadTask(bool newTask = true)
		{
			throw new System.NotImplementedException();
		}
	}
}
