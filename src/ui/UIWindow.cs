/*
 * A base window: opening activates its game object and closing deactivates it, and both can be
 * overridden.
 */
using UnityEngine;

namespace meldenex.ui
{
	public class UIWindow : MonoBehaviour
	{
		public virtual void OpenWindow()
		{
			gameObject.SetActive(true);
		}

		public virtual void CloseWindow()
		{
			gameObject.SetActive(false);
		}
	}
}
