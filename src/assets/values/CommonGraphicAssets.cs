/*
 * Holds the sprites shared across screens as inspector-assigned public fields. These cover tech
 * bar buttons with pressed variants, warning icons and currency or resource icons. The class has
 * no logic of its own, so other code reads these fields directly.
 */
using UnityEngine;

namespace meldenex.assets.values {
	using control;

	/// <summary>
	/// Holds a collection of sprites with no methods. Each assignment happens in the Unity
	/// inspector, and renaming a field drops that serialized reference.
	/// </summary>
	public class CommonGraphicAssets : MonoBehaviour {
		// ----------- TechBar
		public Sprite spriteTechBlueMetal;
		/// <summary>
		/// Each tech colour comes in a normal and a Pressed pair. Grey, locked and unknown have no
		/// pressed variant.
		/// </summary>
		public Sprite spriteTechBlueMetalPressed;
		public Sprite spriteTechDarkBlue;
		public Sprite spriteTechDarkBluePressed;
		public Sprite spriteTechGold;
		public Sprite spriteTechGoldPressed;
		public Sprite spriteTechGreen;
		public Sprite spriteTechGreenPressed;
		public Sprite spriteTechLightGreen;
		public Sprite spriteTechLightGreenPressed;
		public Sprite spriteTechLightBlue;
		public Sprite spriteTechLightBluePressed;
		public Sprite spriteTechLightBrown;
		public Sprite spriteTechLightBrownPressed;
		public Sprite spriteTechLightRed;
		public Sprite spriteTechLightRedPressed;
		public Sprite spriteTechLightYellow;
		public Sprite spriteTechLightYellowPressed;
		public Sprite spriteTechOrange;
		public Sprite spriteTechOrangePressed;
		public Sprite spriteTechRed;
		public Sprite spriteTechRedPressed;
		public Sprite spriteTechAqua;
		public Sprite spriteTechAquaPressed;
		public Sprite spriteTechYellow;
		public Sprite spriteTechYellowPressed;
		public Sprite spriteTechGrey;
		public Sprite spriteTechLocked;
		public Sprite spriteUnknown;

		// ------------ Warning Icons
		public Sprite spriteWarningGreen;
		public Sprite spriteWarningYellow;
		public Sprite spriteWarningRed;
		public Sprite spriteOff;

		/// <summary>
		/// These icons have no section header of their own. They sit after the warning icons and
		/// before the currency icons.
		/// </summary>
		public Sprite spriteCargo;
		public Sprite spriteFriendship;
		public Sprite spriteTracks;
		
		public Sprite spriteGoldCoin;
		public Sprite spriteKey;
		public Sprite spriteTimeCrystal;
		public Sprite spriteCola;
		public Sprite spriteTechPoints;
		public Sprite spriteEngineer;
		public Sprite spriteTechTree;
		public Sprite spriteColonists;
	}
}
