using System.Collections.Generic;
using meldenex.data.location;

namespace meldenex.industry.transport
{
	public class Cargo
	{
		public Tile targetTracks;
		public Building source;
		public Building target;

		public void Deserialize(Dictionary<string, object> data)
		{
			throw new System.NotImplementedException();
		}
	}
}
