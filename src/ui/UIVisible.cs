/*
 * Shows or hides its game object; only CloseWindow can be overridden.
 */
using UnityEngine;

namespace meldenex.ui
{
	public class UIVisible : MonoBehaviour
	{
		public void OpenWindow()
		{
			gameObject.SetActive(true);
		}

		public virtual void CloseWindow()
		{
			gameObject.SetActive(false);
		}
	}
}
