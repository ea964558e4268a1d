/*
 * Supplies drill sprites by resource type and zeppelin sprites by direction.
 */
using UnityEngine;
using meldenex.data;

namespace meldenex.assets {
	public interface IGraphicAssets {
		Sprite GetDrill(ResourceType type);
		Sprite GetZeppelin(int direction);
	}
}
