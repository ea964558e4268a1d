using System.Collections.Generic;
using meldenex.industry;
using meldenex.serialize;

namespace meldenex.data.location
{
	public class Area : ISerializable
	{
		public int id;
		public Map map;
		public bool explored;
		public AreaType type;
		public int level;
		public Coords coords;
		public UnlockBuilding[] unlockBuildings;
		public bool hasMetropolis;
		public Metropolis metropolis;
		public float productionBoost;
		public float boost;

		public Area(AreaType type, int level, Coords coords)
		{
			throw new System.NotImplementedException();
		}

		public void AddTile(Tile tile)
		{
			throw new System.NotImplementedException();
		}

		public void AddMetropolis(Metropolis metropolis)
		{
			throw new System.NotImplementedException();
		}

		public void AreaUpdated()
		{
			throw new System.NotImplementedException();
		}

		public void UpdateBoost()
		{
			throw new System.NotImplementedException();
		}

		public void FriendlinessChanged()
		{
			throw new System.NotImplementedException();
		}

		public Dictionary<string, object> Serialize()
		{
			throw new System.NotImplementedException();
		}

		public void Deserialize(Dictionary<string, object> data)
		{
			throw new System.NotImplementedException();
		}
	}
}
