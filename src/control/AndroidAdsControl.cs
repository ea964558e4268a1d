using UnityEngine;
using meldenex.data;

namespace meldenex.control {
    public class AndroidAdsControl: MonoBehaviour {
        public static AndroidAdsControl ads;

        public bool AdAvailable {
            get { throw new System.NotImplementedException(); }
        }

        public void ShowAd(AdRewardType type) {
            throw new System.NotImplementedException();
        }
    }
}
