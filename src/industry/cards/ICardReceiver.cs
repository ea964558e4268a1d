/*
 * Exposes a building type and a current card, and switches cards on and off.
 */
namespace meldenex.industry.cards
{
	public interface ICardReceiver
	{
		BuildingType type { get; }
		Card card { get; }

		void ActivateCard(Card card);
		void DeactivateCard(Card card);
	}
}
