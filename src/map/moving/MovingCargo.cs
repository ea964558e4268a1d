using DG.Tweening;
using UnityEngine;

namespace meldenex.map.moving {
    // Cargo handed directly between neighbours, shown moving from one tile to the other.
    public class MovingCargo: MonoBehaviour {
        private const float Duration = 1f;

        public SpriteRenderer icon;

        public void Move(Vector3 from, Vector3 to, Sprite icon) {
            this.icon.sprite = icon;
            transform.position = from;
            gameObject.SetActive(true);
            transform.DOMove(to, Duration).SetEase(Ease.Linear).OnComplete(() => gameObject.SetActive(false));
        }
    }
}
