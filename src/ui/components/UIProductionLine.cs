using UnityEngine;

namespace meldenex.ui.components {
    public class UIProductionLine: MonoBehaviour {
        public void UpdateProduction(long production) {
            throw new System.NotImplementedException();
        }

        public void SetIcon(Sprite sprite) {
            throw new System.NotImplementedException();
        }
    }
}
