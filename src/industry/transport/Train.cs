using System.Collections.Generic;
using meldenex.control;
using meldenex.data.location;
using meldenex.industry.cards;
using meldenex.serialize;

namespace meldenex.industry.transport
{
	public class Train : ICardReceiver, ITickable, ISerializable
	{
		public static int IDCOUNT = 0;
		public BuildingType type { get; set; }
		public Card card { get; set; }
		public string name;

		public int level;
		public double updateCost;
		public long weight;
		public long weightLimit;
		public long baseWeightLimit;

		public bool stopped;
		public bool hasPath;
		public bool updateTrainStops;
		public bool stopsUpdated;
		public bool autoStops;

		public TrainStation station;
		public Tile currenTile;
		public List<TrainStation> route;
		public List<Tile> path;
		public int pathI;
		public int pathL;
		public List<Cargo> cargo;
		public List<TrainStop> stops;
		public List<TrainStop> tempStops;

		public Train()
		{
			throw new System.NotImplementedException();
		}

		public void ActivateCard(Card card)
		{
			throw new System.NotImplementedException();
		}

		public void DeactivateCard(Card card)
		{
			throw new System.NotImplementedException();
		}

		public void StartTrip()
		{
			throw new System.NotImplementedException();
		}

		public void CheckForUnloadCargo()
		{
			throw new System.NotImplementedException();
		}

		public void TickUpdate()
		{
			throw new System.NotImplementedException();
		}

		public void UpdateValues()
		{
			throw new System.NotImplementedException();
		}

		public void UpdateStops()
		{
			throw new System.NotImplementedException();
		}

		public void SetPath(List<Tile> path, List<TrainStation> stations)
		{
			throw new System.NotImplementedException();
		}

		public void CreatePath(List<TrainStation> route)
		{
			throw new System.NotImplementedException();
		}

		public void DisableAllStops()
		{
			throw new System.NotImplementedException();
		}

		public void TrackNeighboorAdded(Tile tile)
		{
			throw new System.NotImplementedException();
		}

		public void TrackNeighboorDeleted(Tile tracksTile, Tile deletedTile)
		{
			throw new System.NotImplementedException();
		}

		public void TracksDeleted(Tile tile, TrainTracks tracks)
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
