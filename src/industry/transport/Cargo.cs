/*
 * Describes an amount of one resource moving from a source building to a target building, along
 * with the tile it heads to. Serialize stores the tile and both buildings by id. Deserialize
 * restores only type and amount, so the three references stay unset here.
 */
using System;
using System.Collections.Generic;
using meldenex.data;
using meldenex.data.location;

namespace meldenex.industry.transport
{
	public class Cargo
	{
		public Tile targetTracks;
		public Building source;
		public Building target;
		public ResourceType type;
		public long amount;

		public Dictionary<string, object> Serialize()
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			// targetTracks, source and target must all be set, or reading their ids throws.
			data.Add(Fields.TargetTracks, targetTracks.id);
			data.Add(Fields.Source, source.id);
			data.Add(Fields.Target, target.id);
			data.Add(Fields.Type, (int)type);
			data.Add(Fields.Value, amount);
			return data;
		}

		public void Deserialize(Dictionary<string, object> data)
		{
			object obj = null;
			if (data.TryGetValue(Fields.Type, out obj))
			{
				type = (ResourceType)Convert.ToInt32(obj);
			}

			if (data.TryGetValue(Fields.Value, out obj))
			{
				amount = Convert.ToInt64(obj);
			}
		}
	}
}
