/*
 * Holds a player's card: its data entry, a multiplier derived from the entry's percentage, and a
 * count of current uses against a maximum.
 */
using meldenex.data;
using meldenex.assets.values;
using meldenex.control;
using meldenex.data.location;
using meldenex.serialize;
using meldenex.resources;
using meldenex.industry;

namespace meldenex.industry.cards
{
	public class Card
	{
		public float multiplier;
		public int usages;
		public int maxUsages;

		public CardEntry cardData;

		public Card(CardEntry cardData, int maxUsages)
		{
			this.cardData = cardData;
			this.maxUsages = maxUsages;
			usages = 0;

			// Boost types that are not listed keep a multiplier of 0. Example: amount 20 gives 1.2
			// for increase types and 0.8 for the decrease types.
			multiplier = 0;
			switch (cardData.boostType)
			{
				//INCREASES
				case CardBoostType.QuestReward:
				case CardBoostType.QuestsXP:
				case CardBoostType.QuestRequirements:
				case CardBoostType.AreaCoins:
				case CardBoostType.AreaProduction:
				case CardBoostType.Production:
				case CardBoostType.Storage:
				case CardBoostType.ResourcesIncrease:
				case CardBoostType.Colonists:
					multiplier = 1 + (cardData.amount / 100f);
					break;
                
				//DECREASE
				case CardBoostType.DecreaseCost:
				case CardBoostType.Materials:
					multiplier = 1 - (cardData.amount / 100f);
					break;

				//CARD MULTIPLIER
				case CardBoostType.CoinBoost:
					multiplier = 1 + (cardData.amount / 100f);
					break;
			}
		}

		public void IncreaseUsages()
		{
			// Raises the maximum number of uses, once for each owned copy added by
			// PlayerCards.AddCard.
			maxUsages++;
		}

		public bool HasUsages()
		{
			return usages < maxUsages;
		}

		public void ResetUsages()
		{
			// Clears only the maximum, not the current usages.
			maxUsages = 0;
		}

		/// <summary>
		/// A use is taken only when one is free and the receiver's building type matches the card.
		/// Clamping keeps usages between 0 and maxUsages.
		/// </summary>
		public bool ActivateCard(ICardReceiver receiver)
		{
			if (!HasUsages())
				return false;
			if (receiver.type != cardData.buildingType)
				return false;

			usages = UnityEngine.Mathf.Clamp(usages + 1, 0, maxUsages);
			return true;
		}

		public void DeactivateCard()
		{
			usages = UnityEngine.Mathf.Clamp(usages - 1, 0, maxUsages);
		}
	}
}
