/*
 * Holds references to a slider and two progress rectangles; its Awake does nothing.
 */
using meldenex.data;
using meldenex.control;
using meldenex.utils;

using TMPro;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace meldenex.ui.panels {
	public class UIOffline: MonoBehaviour {
		public Slider timeAmount;
		public RectTransform progress;
		public RectTransform progressBar;
		void Awake() {
			
		}
	}
}
