/*
 * Keeps the player's cards by id, with each Card also listed in ownedCardsList as the same
 * instance. Owning the same card id again raises its maximum uses. Activating or deactivating a
 * card on a receiver updates the card's usage count and the receiver. For cards that are not Train
 * cards, it then reselects the current tile, which refreshes the selection.
 */
using System.Collections.Generic;
using System;
using meldenex.data;
using meldenex.assets.values;
using meldenex.control;
using meldenex.data.location;

namespace meldenex.industry.cards
{
	public class PlayerCards
	{
		public List<string> myCards;

		public Dictionary<string, Card> ownedCards;
		public List<Card> ownedCardsList;

		public bool loadedOnLine;

		public PlayerCards()
		{
			ownedCards = new Dictionary<string, Card>();
			ownedCardsList = new List<Card>();
			loadedOnLine = false;
		}

		public int GetMaxUsages(string cardID)
		{
			if (ownedCards.ContainsKey(cardID)) {
				return ownedCards[cardID].maxUsages;
			}
			return 0;
		}

		/// <summary>
		/// Every maximum is zeroed before the list is counted again, so each card's maximum ends up
		/// equal to the number of times its id appears in the list.
		/// </summary>
		public void RefreshMyCards(List<string> cards)
		{
			ResetUsages();
			UpdateMyCards(cards);
			myCards = cards;
		}

		public void AddCards(List<string> cards)
		{
			if (cards != null && cards.Count > 0)
			{
				for (int i = 0; i < cards.Count; i++)
				{
					AddCard(cards[i]);
					// myCards is only appended to once RefreshMyCards has set it.
					if (myCards != null)
						myCards.Add(cards[i]);
				}
			}
		}

		public void UpdateMyCards(List<string> cards)
		{
			if (cards != null && cards.Count > 0)
			{
				for (int i = 0; i < cards.Count; i++)
				{
					AddCard(cards[i]);
				}
			}
		}

		public void AddCard(string cardID)
		{
			CardEntry entry = GameControl.game.values.cards.GetCard(cardID);
			// Ids that the card table cannot find return a default entry and are skipped.
			if(!entry.Equals(default(CardEntry)))
			{
				if (!ownedCards.ContainsKey(entry.cardID)) {
					ownedCards[entry.cardID] = new Card(entry, 0);
					ownedCardsList.Add(ownedCards[entry.cardID]);
				}
				ownedCards[entry.cardID].IncreaseUsages();
			}
		}

		public void ActivateCard(ICardReceiver receiver, string cardID)
		{
			if (!ownedCards.ContainsKey(cardID))
			{
				return;
			}

			CardEntry cardData = GameControl.game.values.cards.GetCard(cardID);

			// The receiver is changed only when the card accepts the use, that is when it has a
			// free use and matches the building type.
			if (ownedCards[cardData.cardID].ActivateCard(receiver))
			{
				receiver.ActivateCard(ownedCards[cardData.cardID]);
				if (cardData.buildingType != BuildingType.Train)
				{
					Tile t = GameControl.game.currentTile;
					GameControl.game.SelectNone();
					GameControl.game.OnSelectTile(t);
				}
			}
		}

		public void DeactivateCard(ICardReceiver receiver, CardEntry cardData)
		{
			if (!ownedCards.ContainsKey(cardData.cardID))
			{
				return;
			}

			// Usages are clamped at 0, so deactivating an unused card leaves its count at 0.
			ownedCards[cardData.cardID].DeactivateCard();
			receiver.DeactivateCard(ownedCards[cardData.cardID]);

			if (cardData.buildingType != BuildingType.Train)
			{
				Tile t = GameControl.game.currentTile;
				GameControl.game.SelectNone();
				GameControl.game.OnSelectTile(t);
			}
		}

		public void ResetUsages()
		{
			foreach (var item in ownedCards)
			{
				item.Value.ResetUsages();
			}
		}
	}
}
