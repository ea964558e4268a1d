/*
 * Loads card definitions from a CSV text asset in Awake and picks the icon and background sprites
 * each card shows. Each parsed row becomes a CardEntry, which is stored both in a dictionary keyed
 * by card ID and in a list that keeps file order. CardEntryToSprite picks an icon from the
 * building type, the boost type and sometimes the card amount. CardEntryToRarity picks a
 * background from the rarity. Awake must run before GetCard or the parsed collections are used,
 * because it creates them and fills them.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using meldenex.data;

namespace meldenex.assets.values {
	using control;
	using resources;

	public class CardValues : MonoBehaviour {

		/// <summary>
		/// Unity serializes these public sprite fields. The two mapping methods below return one of
		/// them, so a field left unassigned comes back as null.
		/// </summary>
		public Sprite SmartexBack;
		public Sprite SmartexEpicBG;
		public Sprite SmartexLegendary;
		public Sprite SmartexMythical;
		public Sprite SmartexNormalBG;
		public Sprite SmartexRareBG;
		public Sprite SmarteXBuildingDecreaseReplenish;
		public Sprite SmarteXBuildingIncreaseResources;
		public Sprite SmarteXBuildingIncreaseStorage;
		public Sprite SmarteXBuildingMaterialRequirements;
		public Sprite SmarteXBuildingMultiplyLevel;
		public Sprite SmarteXBuildingProduction;
		public Sprite SmarteXBuildingProductionType;
		public Sprite SmarteXBuildingSellPrice;
		public Sprite SmarteXBuildingUnlimitedResources;
		public Sprite SmarteXBuildingUnlimitedStorage;
		public Sprite SmarteXBuildingUpdateCost;
		public Sprite SmarteXCityAreaCoin;
		public Sprite SmarteXCityAreaProduction;
		public Sprite SmarteXCityEarnCoins;
		public Sprite SmarteXCityInstantLevel;
		public Sprite SmarteXCityLevelTime;
		public Sprite SmarteXCityMultiplyRequirements;
		public Sprite SmarteXCityReward;
		public Sprite SmarteXCityTechPoints;
		public Sprite SmarteXCityXP;
		public Sprite SmarteXLaunchPadInstantRelaunch;
		public Sprite SmarteXLaunchPadMultiplyReward;
		public Sprite SmarteXLaunchPadWaitTime;
		public Sprite SmarteXTrainIncreaseStorage;
		public Sprite SmarteXTrainUnlimitedStorage;
		public Sprite SmarteXTrainSpeed;
		public Sprite SmarteXTrainTeleport;
		public Sprite SmarteXTrainUpdateCost;


		/// <summary>
		/// Column layout read by ParseCard: 0 is the card ID, 1 is the building type name, 2 is the
		/// boost type name, 3 is passed to the CardEntry constructor as is, 4 is the amount or a
		/// resource pair, and 5 is the rarity name.
		/// </summary>
		public TextAsset cardData;

		/// <summary>
		/// A repeated card ID overwrites the earlier dictionary entry, while cardsList keeps both
		/// rows.
		/// </summary>
		public Dictionary<string, CardEntry> cards;
		public List<CardEntry> cardsList;

		private string output;
		/// <summary>
		/// These Type objects are cached for the Enum.Parse calls in ParseCard.
		/// </summary>
		private Type buildingType = typeof(BuildingType);
		private Type boostType = typeof(CardBoostType);
		private Type rarityType = typeof(CardRarityType);
		private Type enumType = typeof(ResourceType);

		public CardValues() { }

		/// <summary>
		/// Resolves the building type first and then the boost type. Any pair without a case falls
		/// through to the SmarteXBuildingProduction default at the end. That includes Factory with
		/// DecreaseTime, which breaks out explicitly, and every Station or Fabricator card.
		/// </summary>
		public Sprite CardEntryToSprite(CardEntry card) {
			switch (card.buildingType) {
				case BuildingType.Extractor:
					switch (card.boostType) {
						case CardBoostType.Production:
							return SmarteXBuildingProduction;
						case CardBoostType.Level:
							return SmarteXBuildingMultiplyLevel;
						case CardBoostType.CoinBoost:
							return SmarteXBuildingSellPrice;
						case CardBoostType.Storage:
							// An amount of -1 selects the unlimited-storage icon, and any other
							// amount, such as 50, selects the increase icon. Factory, Warehouse
							// and Train storage cards follow the same rule.
							return card.amount != -1 ? SmarteXBuildingIncreaseStorage : SmarteXBuildingUnlimitedStorage;
						case CardBoostType.DecreaseCost:
							return SmarteXBuildingUpdateCost;
						case CardBoostType.UpdateTech:
							return SmarteXBuildingProductionType;
						case CardBoostType.ResourcesIncrease:
							return SmarteXBuildingIncreaseResources;
						case CardBoostType.ResourcesReplenish:
							return SmarteXBuildingDecreaseReplenish;
						case CardBoostType.ResourcesUnlimited:
							return SmarteXBuildingUnlimitedResources;
					}
					break;

				case BuildingType.Factory:
					switch (card.boostType) {
						case CardBoostType.Production:
							return SmarteXBuildingProduction;
						case CardBoostType.Level:
							return SmarteXBuildingMultiplyLevel;
						case CardBoostType.CoinBoost:
							return SmarteXBuildingSellPrice;
						case CardBoostType.Storage:
							return card.amount != -1 ? SmarteXBuildingIncreaseStorage : SmarteXBuildingUnlimitedStorage;
						case CardBoostType.DecreaseCost:
							return SmarteXBuildingUpdateCost;
						case CardBoostType.DecreaseTime:
							break;
						case CardBoostType.Materials:
							return SmarteXBuildingMaterialRequirements;
					}
					break;

				case BuildingType.Warehouse:
					switch (card.boostType) {
						case CardBoostType.Storage:
							return card.amount != -1 ? SmarteXBuildingIncreaseStorage : SmarteXBuildingUnlimitedStorage;
						case CardBoostType.DecreaseCost:
							return SmarteXBuildingUpdateCost;
					}
					break;

				case BuildingType.LaunchPad:
					switch (card.boostType) {
						case CardBoostType.Time:
							// An amount of exactly 1440 selects the instant-relaunch icon, and
							// every other amount selects the wait-time icon.
							return card.amount == 1440 ? SmarteXLaunchPadInstantRelaunch : SmarteXLaunchPadWaitTime;
						case CardBoostType.Colonists:
							return SmarteXLaunchPadMultiplyReward;
					}
					break;

				case BuildingType.Metropolis:
					switch (card.boostType) {
						case CardBoostType.QuestReward:
							return SmarteXCityReward;
						case CardBoostType.QuestsXP:
							return SmarteXCityXP;
						case CardBoostType.QuestRequirements:
							return SmarteXCityMultiplyRequirements;
						case CardBoostType.Level:
							// For Metropolis level cards, an amount of 0 selects the instant-level
							// icon, and any other amount selects the level-time icon.
							return card.amount == 0 ? SmarteXCityInstantLevel : SmarteXCityLevelTime;
						case CardBoostType.CoinBoost:
							return SmarteXCityEarnCoins;
						case CardBoostType.TechEarner:
							return SmarteXCityTechPoints;
						case CardBoostType.AreaCoins:
							return SmarteXCityAreaCoin;
						case CardBoostType.AreaProduction:
							return SmarteXCityAreaProduction;
					}
					break;

				case BuildingType.Train:
					switch (card.boostType) {
						case CardBoostType.Storage:
							return card.amount != -1 ? SmarteXTrainIncreaseStorage : SmarteXTrainUnlimitedStorage;
						case CardBoostType.DecreaseCost:
							return SmarteXTrainUpdateCost;
						case CardBoostType.Speed:
							return SmarteXTrainSpeed;
						case CardBoostType.Teleport:
							return SmarteXTrainTeleport;
					}
					break;
			}

			// This is the shared fallback for unmatched building and boost combinations.
			return SmarteXBuildingProduction;
		}

		/// <summary>
		/// Any rarity without a case gets the normal background.
		/// </summary>
		public Sprite CardEntryToRarity(CardEntry card) {
			switch (card.rarity) {
				case CardRarityType.Normal: return SmartexNormalBG;
				case CardRarityType.Rare: return SmartexRareBG;
				case CardRarityType.Epic: return SmartexEpicBG;
				case CardRarityType.Legendary: return SmartexLegendary;
				case CardRarityType.Mythical: return SmartexMythical;
			}
			return SmartexNormalBG;
		}

		/// <summary>
		/// The collections are created before parsing because ParseCard writes into them for each
		/// row.
		/// </summary>
		private void Awake() {
			cards = new Dictionary<string, CardEntry>();
			cardsList = new List<CardEntry>();

			// ParseCard is passed as the callback that LoadFromString calls with each parsed row.
			fgCSVReader.LoadFromString(cardData.text, ParseCard);
		}

		/// <summary>
		/// An unknown ID is logged through GameControl.game.gameSparks, and the method returns
		/// default(CardEntry) instead of throwing.
		/// </summary>
		public CardEntry GetCard(string cardID) {
			if (!cards.ContainsKey(cardID)) {
				GameControl.game.gameSparks.LogError("Invalid Card ID", cardID);
				return default(CardEntry);
			}

			return cards[cardID];
		}

		/// <summary>
		/// The three Enum.Parse calls sit outside the try block, so an unrecognized building, boost
		/// or rarity name throws out of ParseCard rather than being logged here.
		/// </summary>
		private void ParseCard(int line_index, List<string> line) {
			Nullable<BuildingType> building = null;
			Nullable<CardBoostType> boost = null;
			Nullable<CardRarityType> rarity = null;
			
			building = (BuildingType)Enum.Parse(buildingType, line[1]);
			boost = (CardBoostType)Enum.Parse(boostType, line[2]);
			rarity = (CardRarityType)Enum.Parse(rarityType, line[5]);

			if (building.HasValue && boost.HasValue && rarity.HasValue) {
				try {
					CardEntry entry;

					// For every boost except UpdateTech, column 4 is converted with
					// Convert.ToInt32 as the amount, and both resource slots are set to
					// ResourceType.NULL.
					if (boost != CardBoostType.UpdateTech || !boost.HasValue) {
						entry = new CardEntry(line[0], building.Value, boost.Value, line[3], Convert.ToInt32(line[4]), rarity.Value, ResourceType.NULL, ResourceType.NULL);
						cards[entry.cardID] = entry;
						cardsList.Add(entry);
					} else if (boost == CardBoostType.UpdateTech && boost.HasValue) {
						// UpdateTech rows store two resource names in column 4, split on a comma.
						// For example, "Coal,IronOre" gives prev Coal and next IronOre, and the
						// amount is fixed at 0.
						string[] updates = line[4].Split(',');

						ResourceType prev = (ResourceType)Enum.Parse(enumType, updates[0]);
						ResourceType next = (ResourceType)Enum.Parse(enumType, updates[1]);

						entry = new CardEntry(line[0], building.Value, boost.Value, line[3], 0, rarity.Value, prev, next);
						cards[entry.cardID] = entry;
						cardsList.Add(entry);
					}
				} catch (Exception e) {
					Debug.LogError("Cant create card: " + line[0] + " - " + e.StackTrace);
				}
			}
		}
	}
}
