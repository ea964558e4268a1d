/*
 * Lists the owned cards that match a receiver's building type, and lets the player activate one or
 * remove the active card. Open rebuilds the list each time by cloning the hidden template into
 * VList. Choosing or removing a card closes the window first and then passes the action to
 * GameControl.game.cards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;
using meldenex.industry.cards;
using meldenex.ui.components;

namespace meldenex.ui.panels {
    public class UICards: UIWindow {
        public UICardSlot CardTemplate;
        public VerticalLayoutGroup VList;
        public Image activeCard;
        public Button removeCard;
        public Button close;

        private ICardReceiver receiver;
        private List<UICardSlot> _items;

        void Awake() {
            _items = new List<UICardSlot>();
            CardTemplate.gameObject.SetActive(false);
            removeCard.onClick.AddListener(OnRemoveCard);
            close.onClick.AddListener(CloseWindow);
        }

        public void Open(ICardReceiver receiver) {
            OpenWindow();
            this.receiver = receiver;

            // Old slots are destroyed so that repeated opens do not stack duplicates.
            for (int i = _items.Count - 1; i >= 0; i--) {
                Object.Destroy(_items[i].gameObject);
            }
            _items.Clear();

            UICardSlot slot;
            foreach (Card card in GameControl.game.cards.ownedCardsList) {
                // Cards with no maximum usages are left out.
                if (card.cardData.buildingType == receiver.type && card.maxUsages > 0) {
                    slot = Object.Instantiate(CardTemplate);
                    slot.transform.SetParent(VList.transform, false);
                    slot.gameObject.SetActive(true);
                    slot.cardSelected += OnCardSelected;
                    // Cards can be picked only while the receiver has no active card, so the
                    // active card must be removed before another is chosen.
                    slot.Setup(card, receiver.card == null);
                    _items.Add(slot);
                }
            }

            activeCard.gameObject.SetActive(receiver.card != null);
            removeCard.interactable = receiver.card != null;
            if (receiver.card != null) {
                activeCard.sprite = GameControl.game.values.cards.CardEntryToSprite(receiver.card.cardData);
            }
        }

        private void OnCardSelected(Card card) {
            CloseWindow();
            GameControl.game.cards.ActivateCard(receiver, card.cardData.cardID);
        }

        private void OnRemoveCard() {
            CloseWindow();
            // Reachable only with an active card, because Open disables this button otherwise.
            GameControl.game.cards.DeactivateCard(receiver, receiver.card.cardData);
        }
    }
}
