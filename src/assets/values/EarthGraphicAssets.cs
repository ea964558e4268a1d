/*
 * Maps game state to the Earth art set. Map tile types, building types, directions and resource
 * types each resolve to sprites assigned in the inspector. SetTile writes straight into the two
 * SpriteRenderers it is given. The other methods only return sprites, and some of them fall back
 * to a default or to null for inputs they do not cover.
 */
using System;
using UnityEngine;
using meldenex.data;

namespace meldenex.assets.values {
	public class EarthGraphicAssets : MonoBehaviour, IGraphicAssets {
		// ----------- BG
		public Sprite WelcomeBG;
		public Sprite ResetPanelBG;
		public Sprite TaskButton;
		public Sprite ExtractorBG;
		public Sprite FactoryBG;
		public Sprite TrainStationBG;
		public Sprite CityBackBG;
		public Sprite CityFrontBG;
		public Sprite FabricatorBG;
		public Sprite FabricatorBackBG;
		public Sprite LaunchPadBG;
		public Sprite WarehouseBG;

		// --------- Railroad
		public Sprite spriteTrainEW;
		public Sprite spriteTrainNS;
		public Sprite spriteTrainSWNE;
		public Sprite spriteTrainSENW;

		// --------- Zeppelin
		public Sprite ZeppelinNE;
		public Sprite ZeppelinSE;
		public Sprite ZeppelinNW;
		public Sprite ZeppelinSW;

		// ---------- Buildings
		public Sprite spriteFactory;
		public Sprite spriteExtractor;
		public Sprite spriteStation;
		public Sprite spriteTracks;
		public Sprite spriteMetropolis;
		public Sprite spriteLaunchPad;
		public Sprite spriteFabricator;
		public Sprite spriteWarehouse;

		/// <summary>
		/// SetTile picks one of these ten level sprites directly from cityLevel.
		/// </summary>
		public Sprite spriteTileMetropolisLevel1;
		public Sprite spriteTileMetropolisLevel2;
		public Sprite spriteTileMetropolisLevel3;
		public Sprite spriteTileMetropolisLevel4;
		public Sprite spriteTileMetropolisLevel5;
		public Sprite spriteTileMetropolisLevel6;
		public Sprite spriteTileMetropolisLevel7;
		public Sprite spriteTileMetropolisLevel8;
		public Sprite spriteTileMetropolisLevel9;
		public Sprite spriteTileMetropolisLevel10;

		// ---------- Tiles
		public Sprite spriteTileCloud1;
		public Sprite spriteTileCloud2;
		public Sprite spriteTileBuilding;
		// Desert
		public Sprite spriteTileDesertCactus1;
		public Sprite spriteTileDesertCactus2;
		public Sprite spriteTileDesertCanyon1;
		public Sprite spriteTileDesertCanyon2;
		public Sprite spriteTileDesertHills1;
		public Sprite spriteTileDesertHills2;
		public Sprite spriteTileDesertMountain1;
		public Sprite spriteTileDesertMountain2;
		public Sprite spriteTileDesertPlain1;
		public Sprite spriteTileDesertPlain2;
		// Forest
		public Sprite spriteTileForest1;
		public Sprite spriteTileForest2;
		public Sprite spriteTileGrassLand1;
		public Sprite spriteTileGrassLand2;
		public Sprite spriteTileHills1;
		public Sprite spriteTileHills2;
		public Sprite spriteTileMountain1;
		public Sprite spriteTileMountain2;
		public Sprite spriteTilePlain1;
		public Sprite spriteTilePlain2;
		// Snow
		public Sprite spriteTileSnowCanyon1;
		public Sprite spriteTileSnowCanyon2;
		public Sprite spriteTileSnowForest1;
		public Sprite spriteTileSnowForest2;
		public Sprite spriteTileSnowHills1;
		public Sprite spriteTileSnowHills2;
		public Sprite spriteTileSnowMountain1;
		public Sprite spriteTileSnowMountain2;
		public Sprite spriteTileSnowPlain1;
		public Sprite spriteTileSnowPlain2;

		// --------- Drill Heads
		public Sprite spriteDrillWood;
		public Sprite spriteDrillCopper;
		public Sprite spriteDrillCoal;
		public Sprite spriteDrillWater;
		public Sprite spriteDrillLimestone;
		public Sprite spriteDrillTinOre;
		public Sprite spriteDrillSulfur;
		public Sprite spriteDrillIronOre;
		public Sprite spriteDrillCrudeOil;
		public Sprite spriteDrillQuartz;
		public Sprite spriteDrillGalenaOre;
		public Sprite spriteDrillGold;

		/// <summary>
		/// The var parameter is ignored. Each call picks one of the two clouds with equal chance
		/// using UnityEngine.Random.value.
		/// </summary>
		public Sprite GetCloud(int var = 1) {
			return UnityEngine.Random.value < .5f ? spriteTileCloud1 : spriteTileCloud2;
		}

		/// <summary>
		/// Direction 0 is NE, 1 is SE and 2 is NW. Every other value, including 3, negative numbers
		/// and anything larger, returns SW.
		/// </summary>
		public Sprite GetZeppelin(int direction) {
			switch (direction) {
				case 0: return ZeppelinNE;
				case 1: return ZeppelinSE;
				case 2: return ZeppelinNW;
				default: return ZeppelinSW;
			}
		}

		/// <summary>
		/// N and W return the EW train sprite. Every other direction, including E, S and the
		/// diagonals, returns the NS sprite.
		/// </summary>
		public Sprite GetTrain(Direction dir) {
			return dir == Direction.N || dir == Direction.W ? spriteTrainEW : spriteTrainNS;
		}

		/// <summary>
		/// NE and SW return the SENW sprite, and every other direction returns SWNE.
		/// </summary>
		public Sprite GetTrainMid(Direction dir) {
			return dir == Direction.NE || dir == Direction.SW ? spriteTrainSENW : spriteTrainSWNE;
		}

		/// <summary>
		/// Resource types without a drill head return null, so callers must handle a missing
		/// sprite.
		/// </summary>
		public Sprite GetDrill(ResourceType type) {
			switch (type) {
				case ResourceType.Sulfur: return spriteDrillSulfur;
				case ResourceType.CrudeOil: return spriteDrillCrudeOil;
				case ResourceType.RawWood: return spriteDrillWood;
				case ResourceType.Water: return spriteDrillWater;
				case ResourceType.Coal: return spriteDrillCoal;
				case ResourceType.CopperOre: return spriteDrillCopper;
				case ResourceType.GalenaOre: return spriteDrillGalenaOre;
				case ResourceType.Gold: return spriteDrillGold;
				case ResourceType.IronOre: return spriteDrillIronOre;
				case ResourceType.Quartz: return spriteDrillQuartz;
				case ResourceType.Limestone: return spriteDrillLimestone;
				case ResourceType.TinOre: return spriteDrillTinOre;
			}
			return null;
		}

		/// <summary>
		/// A var of 1 picks the first variant, and any other value, such as 0 or 2, picks the
		/// second. Plants, Features and the other groups map to differently named art per climate;
		/// for example, DesertPlants uses cactus art and ForestFeatures uses grassland art. Tile
		/// types without a case fall back to spriteTilePlain1.
		/// </summary>
		public Sprite GetSprite(TileType type, int var = 1) {
			switch (type) {
				case TileType.DesertPlain:
					return var == 1 ? spriteTileDesertPlain1 : spriteTileDesertPlain2;
				case TileType.DesertPlants:
					return var == 1 ? spriteTileDesertCactus1 : spriteTileDesertCactus2;
				case TileType.DesertFeatures:
					return var == 1 ? spriteTileDesertCanyon1 : spriteTileDesertCanyon2;
				case TileType.DesertHills:
					return var == 1 ? spriteTileDesertHills1 : spriteTileDesertHills2;
				case TileType.DesertMountain:
					return var == 1 ? spriteTileDesertMountain1 : spriteTileDesertMountain2;

				case TileType.ForestPlain:
					return var == 1 ? spriteTilePlain1 : spriteTilePlain2;
				case TileType.ForestPlants:
					return var == 1 ? spriteTileForest1 : spriteTileForest2;
				case TileType.ForestFeatures:
					return var == 1 ? spriteTileGrassLand1 : spriteTileGrassLand2;
				case TileType.ForestHills:
					return var == 1 ? spriteTileHills1 : spriteTileHills2;
				case TileType.ForestMountain:
					return var == 1 ? spriteTileMountain1 : spriteTileMountain2;

				case TileType.SnowPlain:
					return var == 1 ? spriteTileSnowPlain1 : spriteTileSnowPlain2;
				case TileType.SnowPlants:
					return var == 1 ? spriteTileSnowForest1 : spriteTileSnowForest2;
				case TileType.SnowFeatures:
					return var == 1 ? spriteTileSnowCanyon1 : spriteTileSnowCanyon2;
				case TileType.SnowHills:
					return var == 1 ? spriteTileSnowHills1 : spriteTileSnowHills2;
				case TileType.SnowMountain:
					return var == 1 ? spriteTileSnowMountain1 : spriteTileSnowMountain2;
			}

			return spriteTilePlain1;
		}

		/// <summary>
		/// Sets both the building sprite and the shared base tile sprite. Building types without a
		/// case, such as Train, leave both renderers unchanged. Metropolis uses cityLevel 1 to 9
		/// directly and sends every other value to level 10. For example, the default cityLevel of
		/// 0 shows the level 10 sprite.
		/// </summary>
		public void SetTile(BuildingType type, SpriteRenderer building, SpriteRenderer tile, int cityLevel = 0) {
			switch (type) {
				case BuildingType.Extractor:
					building.sprite = spriteExtractor;
					tile.sprite = spriteTileBuilding;
					break;
				case BuildingType.Factory:
					building.sprite = spriteFactory;
					tile.sprite = spriteTileBuilding;
					break;
				case BuildingType.Station:
					building.sprite = spriteStation;
					tile.sprite = spriteTileBuilding;
					break;
				case BuildingType.Metropolis:
					switch (cityLevel) {
						case 1: building.sprite = spriteTileMetropolisLevel1; break;
						case 2: building.sprite = spriteTileMetropolisLevel2; break;
						case 3: building.sprite = spriteTileMetropolisLevel3; break;
						case 4: building.sprite = spriteTileMetropolisLevel4; break;
						case 5: building.sprite = spriteTileMetropolisLevel5; break;
						case 6: building.sprite = spriteTileMetropolisLevel6; break;
						case 7: building.sprite = spriteTileMetropolisLevel7; break;
						case 8: building.sprite = spriteTileMetropolisLevel8; break;
						case 9: building.sprite = spriteTileMetropolisLevel9; break;
						default: building.sprite = spriteTileMetropolisLevel10; break;
					}
					tile.sprite = spriteTileBuilding;
					break;
				case BuildingType.LaunchPad:
					building.sprite = spriteLaunchPad;
					tile.sprite = spriteTileBuilding;
					break;
				case BuildingType.Fabricator:
					building.sprite = spriteFabricator;
					tile.sprite = spriteTileBuilding;
					break;
				case BuildingType.Warehouse:
					building.sprite = spriteWarehouse;
					tile.sprite = spriteTileBuilding;
					break;
			}
		}
	}
}
