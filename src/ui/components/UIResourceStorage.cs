/*
 * Shows a storage's stored amount and limit, and a full marker when production is blocked.
 */
using TMPro;
using UnityEngine;
using meldenex.industry.buildings;
using meldenex.utils;

namespace meldenex.ui.components {
    public class UIResourceStorage: MonoBehaviour {
        public TextMeshProUGUI stored;
        public TextMeshProUGUI limit;
        public GameObject full;

        public void TickUpdate(long produced, Storage storage) {
            SetStorage(storage.stored, storage.limit);
            // The marker shows only while something is produced and the storage is full; with zero
            // production it stays hidden even at the limit.
            full.SetActive(produced > 0 && storage.isFull);
        }

        public void SetStorage(long stored, long limit) {
            this.stored.text = stored.FormatNumber(true);
            this.limit.text = limit.FormatNumber(true);
        }
    }
}
