/*
 * One card in the card list. Setup shows its art, rarity and remaining usages, and allows
 * selection only when the card is usable and has usages left. A click passes the card to
 * cardSelected, which must be assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using meldenex.control;
using meldenex.industry.cards;

namespace meldenex.ui.components {
    public class UICardSlot: MonoBehaviour {
        public delegate void CardSelected(Card card);

        public CardSelected cardSelected;
        public Image icon;
        public Image rarity;
        public TextMeshProUGUI usages;
        public Button select;
        public Card card;

        void Awake() {
            select.onClick.AddListener(() => cardSelected(card));
        }

        public void Setup(Card card, bool usable) {
            this.card = card;
            icon.sprite = GameControl.game.values.cards.CardEntryToSprite(card.cardData);
            rarity.sprite = GameControl.game.values.cards.CardEntryToRarity(card.cardData);
            // For example, 5 maximum usages with 2 used shows 3/5.
            usages.text = (card.maxUsages - card.usages) + "/" + card.maxUsages;
            select.interactable = usable && card.HasUsages();
        }
    }
}
