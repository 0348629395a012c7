/*
 * Mutable value pairing a tip's graphic name with its text.
 */
namespace DataModel {
	public struct TipsInfo {
		public string Graphic;
		public string Text;

		public TipsInfo(string graphic, string text) {
			Graphic = graphic;
			Text = text;
		}
	}
}
