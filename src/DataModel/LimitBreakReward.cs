/*
 * Mutable value pairing a reward amount with a graphic name.
 */
namespace DataModel {
	public struct LimitBreakReward {
		public int Amount;
		public string Graphic;

		public LimitBreakReward(int amount, string graphic) {
			Amount = amount;
			Graphic = graphic;
		}
	}
}
