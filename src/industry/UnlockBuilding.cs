using meldenex.data.location;

namespace meldenex.industry
{
	public class UnlockBuilding : Building
	{
		public UnlockBuilding(Tile tile) : base(tile)
		{
			throw new System.NotImplementedException();
		}
	}
}
