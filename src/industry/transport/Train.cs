/*
 * Models a train that shuttles back and forth along a tile path built from its route of stations.
 * It carries resources from extractors beside one station to buildings beside another. Route
 * changes go through CreatePath and SetPath, which raise updateTrainStops so that UpdateStops can
 * rebuild the cargo stops. TickUpdate advances along the path until a route station stops the
 * train; StartTrip then loads there and CheckForUnloadCargo unloads. A card changes the weight
 * limit, cost, speed or movement through UpdateValues, which the constructor, every card change
 * and Deserialize run again.
 */
using System;
using System.Collections.Generic;
using meldenex.assets;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.industry.buildings;
using meldenex.industry.cards;
using meldenex.serialize;

namespace meldenex.industry.transport
{
	public class Train : ICardReceiver, ITickable, ISerializable
	{
		/// <summary>
		/// Counter shared by all trains, which names each new train in turn, such as Train0, then
		/// Train1.
		/// </summary>
		public static int IDCOUNT = 0;
		public static double BaseCost = 2500;
		/// <summary>
		/// The base cost and the growth per level, both passed to Values.CalculateValueBulk.
		/// </summary>
		public static double CostMultiplier = 1.15;

		public BuildingType type { get; set; }
		public Card card { get; set; }
		public string name;

		public int level;
		public double updateCost;
		/// <summary>
		/// Raised by loading and lowered by unloading or by dropping cargo; Deserialize sums it
		/// again from the cargo list.
		/// </summary>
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
		/// <summary>
		/// Index of currenTile in path; it stays -1 until a path places the train.
		/// </summary>
		public int pathI;
		/// <summary>
		/// Number of tiles in the path; a path shorter than 2 keeps the train still.
		/// </summary>
		public int pathL;
		public List<Cargo> cargo;
		public List<TrainStop> stops;
		/// <summary>
		/// When set, decides which stops UpdateStops enables; it is cleared afterwards.
		/// </summary>
		public List<TrainStop> tempStops;

		public float speed;
		public bool teleport;

		private float progress;
		/// <summary>
		/// +1 or -1 along the path, flipped at either end.
		/// </summary>
		private int direction;

		public Train()
		{
			name = "Train" + IDCOUNT++;
			type = BuildingType.Train;
			level = 1;
			stopped = true;
			autoStops = true;
			direction = 1;
			pathI = -1;
			route = new List<TrainStation>();
			cargo = new List<Cargo>();
			stops = new List<TrainStop>();
			UpdateValues();
		}

		public void ActivateCard(Card card)
		{
			this.card = card;
			UpdateValues();
		}

		public void DeactivateCard(Card card)
		{
			this.card = null;
			UpdateValues();
		}

		// Leaves the station it stopped at, loading there what its enabled stops hand it, up to the weight limit
		public void StartTrip()
		{
			stopped = false;
			TrainStop stop;
			Cargo c;
			long amount;
			for (int i = 0; i < stops.Count; ++i)
			{
				stop = stops[i];
				// Capped by the remaining capacity: a limit of 100, a weight of 70 and 50 stored
				// loads 30.
				amount = Math.Min(stop.source.storage.stored, weightLimit - weight);
				if (!stop.enabled || stop.sourceStation.tile != currenTile || amount <= 0)
					continue;

				stop.source.storage.RemoveAmount(amount);
				weight += amount;
				c = null;
				// Cargo is merged for each source and target pair.
				for (int j = 0; c == null && j < cargo.Count; ++j)
				{
					if (cargo[j].source == stop.source && cargo[j].target == stop.target)
						c = cargo[j];
				}
				if (c == null)
				{
					c = new Cargo();
					c.source = stop.source;
					c.target = stop.target;
					c.type = stop.source.GetProductionType();
					c.targetTracks = stop.targetStation.tile;
					cargo.Add(c);
				}
				c.amount += amount;
			}
		}

		// Unloads at the current tile the cargo bound for it, as far as its target has room; drops what its target no longer asks for
		public void CheckForUnloadCargo()
		{
			Cargo c;
			Storage storage;
			FactoryBuilding factory;
			long amount;
			// Walks backwards so that RemoveAt leaves the entries not yet visited in place.
			for (int i = cargo.Count - 1; i >= 0; --i)
			{
				c = cargo[i];
				if (c.targetTracks != currenTile)
					continue;

				// A launch pad keeps no ingredient storages; a city's task may have moved on to another resource
				factory = c.target as FactoryBuilding;
				storage = null;
				if (c.target is Warehouse)
					storage = (c.target as Warehouse).GetStorage(c.type);
				else if (factory != null && factory.factoryStorages != null && factory.factoryStorages.ContainsKey(c.type))
					storage = factory.factoryStorages[c.type];

				// Room at the target: with no storage, its stated need; with an unlimited storage,
				// all of the cargo; otherwise the limit minus what is stored.
				if (storage == null)
					amount = c.target.CraftingRequiredAmount(c.type);
				else if (storage.unlimited)
					amount = c.amount;
				else
					amount = storage.limit - storage.stored;
				amount = Math.Min(c.amount, amount);
				if (amount > 0)
				{
					c.target.AddResource(c.type, amount);
					c.amount -= amount;
					weight -= amount;
				}
				if (c.amount <= 0 || !c.target.HasCraftingRequirement(c.type))
				{
					// Cargo the target no longer asks for is discarded, and its weight is
					// released.
					weight -= c.amount;
					cargo.RemoveAt(i);
				}
			}
		}

		// Moves along the path (back and forth), stopping at each station of its route
		public void TickUpdate()
		{
			// True only from an UpdateStops call until the next tick.
			stopsUpdated = false;
			if (!hasPath || stopped || pathL < 2)
				return;

			progress += speed;
			// Teleport keeps stepping until it reaches a route station. Otherwise the train moves
			// one tile for each whole unit of progress.
			while ((teleport || progress >= 1) && !stopped)
			{
				progress--;
				// Bounce: with pathL 4, pathI 3 and direction 1, the train turns and steps back to
				// 2.
				if (pathI + direction < 0 || pathI + direction >= pathL)
					direction = -direction;
				pathI += direction;
				currenTile = path[pathI];
				stopped = route.Contains(currenTile.building as TrainStation);
			}
			// Leftover progress is dropped so that the next leg starts fresh.
			if (stopped)
				progress = 0;
		}

		public void UpdateValues()
		{
			baseWeightLimit = GameControl.game.values.GetTrainLimit(level);
			weightLimit = baseWeightLimit;
			updateCost = Values.CalculateValueBulk(BaseCost, CostMultiplier, GameControl.game.GetBuyAmount(level), level);
			speed = 1;
			teleport = false;
			if (card == null)
				return;

			switch (card.cardData.boostType)
			{
				case CardBoostType.Storage:
					// A card amount of -1 means no weight limit.
					weightLimit = card.cardData.amount == -1 ? long.MaxValue : (long)(baseWeightLimit * card.multiplier);
					break;
				case CardBoostType.DecreaseCost:
					updateCost *= card.multiplier;
					break;
				case CardBoostType.Speed:
					// For example, an amount of 50 gives a speed of 1.5: three tiles every two
					// ticks.
					speed += card.cardData.amount / 100f;
					break;
				case CardBoostType.Teleport:
					teleport = true;
					break;
			}
		}

		// Cargo stops: a producer next to one route station and a building needing its product next to another
		public void UpdateStops()
		{
			updateTrainStops = false;
			List<TrainStop> old = stops;
			stops = new List<TrainStop>();
			Map map = GameControl.game.map;
			Tile t1, t2;
			for (int a = 0; a < route.Count; ++a)
			{
				for (int b = 0; b < route.Count; ++b)
				{
					// Skips a station paired with itself and any later repeat of a station, so
					// each pair is checked once.
					if (route[a] == route[b] || route.IndexOf(route[a]) != a || route.IndexOf(route[b]) != b)
						continue;

					for (int i = 0; i < 6; ++i)
					{
						t1 = map.Neighboor(route[a].tile, (Direction)i);
						if (t1 == null || !(t1.building is ExtractorBuilding))
							continue;

						for (int j = 0; j < 6; ++j)
						{
							t2 = map.Neighboor(route[b].tile, (Direction)j);
							if (t2 != null && t2.hasBuilding && t2.building.HasCraftingRequirement(t1.building.GetProductionType()))
								AddStop(old, t1.building as ExtractorBuilding, t2.building, route[a], route[b]);
						}
					}
				}
			}
			// A set of stops read back from a save applies only once.
			tempStops = null;
			stopsUpdated = true;
		}

		private void AddStop(List<TrainStop> old, ExtractorBuilding source, Building target, TrainStation sourceStation, TrainStation targetStation)
		{
			// The same source and target reached through another pair of stations is kept only
			// once.
			if (FindStop(stops, source, target) != null)
				return;

			TrainStop stop = new TrainStop();
			stop.source = source;
			stop.target = target;
			stop.sourceStation = sourceStation;
			stop.targetStation = targetStation;
			if (tempStops != null)
			{
				stop.enabled = FindStop(tempStops, source, target) != null;
			}
			else
			{
				TrainStop known = FindStop(old, source, target);
				// An earlier choice survives a rebuild; stops that are new follow autoStops.
				stop.enabled = known != null ? known.enabled : autoStops;
			}
			stops.Add(stop);
		}

		// The stop of the list from the source to the target, or null
		private static TrainStop FindStop(List<TrainStop> list, ExtractorBuilding source, Building target)
		{
			for (int i = 0; i < list.Count; ++i)
			{
				if (list[i].source == source && list[i].target == target)
					return list[i];
			}
			return null;
		}

		public void SetPath(List<Tile> path, List<TrainStation> stations)
		{
			route = stations;
			// route must hold at least one station; the first is where the train returns when it
			// loses its place.
			station = route[0];
			this.path = path;
			pathL = path == null ? 0 : path.Count;
			hasPath = pathL > 0;
			// Marks the stops for a rebuild on the new route.
			updateTrainStops = true;
		}

		// Joins the route's stations in order by A*, as far as they are joined (only the first station when it is not joined to the next)
		public void CreatePath(List<TrainStation> route)
		{
			List<Tile> newPath = new List<Tile>() { route[0].tile };
			List<Tile> leg;
			for (int i = 1; i < route.Count; ++i)
			{
				leg = GameControl.game.map.FindPath(route[i - 1].tile, route[i].tile);
				// A leg that cannot be found ends the path there, so the later stations stay
				// unreached.
				if (leg == null || leg.Count == 0)
					break;
				// Each leg starts on the previous station's tile, which is already in the path.
				leg.RemoveAt(0);
				newPath.AddRange(leg);
			}
			SetPath(newPath, new List<TrainStation>(route));

			// The train keeps its place if its tile is still on the path; otherwise it goes back
			// to the first station, stopped.
			pathI = newPath.IndexOf(currenTile);
			if (pathI == -1)
			{
				pathI = 0;
				currenTile = station.tile;
				stopped = true;
			}
		}

		public void DisableAllStops()
		{
			for (int i = stops.Count - 1; i >= 0; --i)
			{
				stops[i].enabled = false;
			}
		}

		// A building was added next to tracks: new stops at a route station, or the missing part of the path
		public void TrackNeighboorAdded(Tile tile)
		{
			if (route.Contains(tile.building as TrainStation))
				updateTrainStops = true;
			// Rebuilds when the path doesn't reach the last station, since a new neighbour may
			// close a gap.
			if (route.Count > 1 && (!hasPath || path[pathL - 1] != route[route.Count - 1].tile))
				CreatePath(route);
		}

		public void TrackNeighboorDeleted(Tile tracksTile, Tile deletedTile)
		{
			if (route.Contains(tracksTile.building as TrainStation))
				updateTrainStops = true;
		}

		// Tracks or a station were deleted: the station leaves the route and a path through the tile is made again
		public void TracksDeleted(Tile tile, TrainTracks tracks)
		{
			int removed = 0;
			for (int i = route.Count - 1; i >= 0; --i)
			{
				if (route[i] == tracks)
				{
					route.RemoveAt(i);
					removed++;
				}
			}
			// Collapses neighbours made equal by the removal, so A, B, A becomes A, A and then A.
			for (int i = route.Count - 1; i >= 1; --i)
			{
				if (route[i] == route[i - 1])
					route.RemoveAt(i);
			}
			// Rebuilds when a station left the route or the path ran through the tile.
			if (removed > 0 || (path != null && path.Contains(tile)))
				CreatePath(route);
		}

		public Dictionary<string, object> Serialize()
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add(Fields.Name, name);
			data.Add(Fields.Level, level);
			// Position and heading are stored as Value and Value2.
			data.Add(Fields.Value, pathI);
			data.Add(Fields.Value2, direction);
			List<int> ids = new List<int>();
			for (int i = 0; i < route.Count; ++i)
				ids.Add(route[i].tile.id);
			data.Add(Fields.Route, ids);
			if (path != null)
			{
				ids = new List<int>();
				for (int i = 0; i < path.Count; ++i)
					ids.Add(path[i].id);
				data.Add(Fields.Path, ids);
			}
			List<Dictionary<string, object>> cargoData = new List<Dictionary<string, object>>();
			for (int i = 0; i < cargo.Count; ++i)
				cargoData.Add(cargo[i].Serialize());
			data.Add(Fields.Cargo, cargoData);
			if (!autoStops)
			{
				// The stops still waiting from the load, or the enabled ones: source and target ids in pairs
				List<TrainStop> list = tempStops ?? stops;
				List<string> pairs = new List<string>();
				for (int i = 0; i < list.Count; ++i)
				{
					if (tempStops != null || list[i].enabled)
						pairs.Add(list[i].source.id + "," + list[i].target.id);
				}
				// A flat list of ids: source 12 going to targets 40 and 41 gives 12,40,12,41. It
				// is written only when stops are not automatic.
				data.Add(Fields.Stops, string.Join(",", pairs));
			}
			if (card != null)
				data.Add(Fields.Card, card.cardData.cardID);
			return data;
		}

		public void Deserialize(Dictionary<string, object> data)
		{
			object obj = null;
			if (data.TryGetValue(Fields.Name, out obj))
				name = obj.ToString();
			if (data.TryGetValue(Fields.Level, out obj))
				level = Convert.ToInt32(obj);
			if (data.TryGetValue(Fields.Value, out obj))
				pathI = Convert.ToInt32(obj);
			if (data.TryGetValue(Fields.Value2, out obj))
				direction = Convert.ToInt32(obj);
			if (data.TryGetValue(Fields.Card, out obj))
				GameControl.game.cards.ActivateCard(this, obj.ToString());

			// The weight is summed again from the cargo list; UpdateValues then sets the limit and
			// cost for the level and card.
			weight = 0;
			for (int i = cargo.Count - 1; i >= 0; --i)
			{
				weight += cargo[i].amount;
			}
			UpdateValues();
		}
	}
}
