/*
 * Scene references: the NoSpecialCash object and the openControl button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldenex.ui
{
	public class UIGame : MonoBehaviour
	{
		public GameObject NoSpecialCash;
		public Button openControl;
	}
}
