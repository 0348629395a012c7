namespace DataModel{
	/// <summary>
	/// 技術グリッドの表示に必要な画像リソースの名前情報
	/// </summary>
	public interface ITechnologyGridGraphics
	{
		string BackgroundGraphic {get;}
		string ConfirmBackgroundGraphic {get;}
		/// <summary>
		/// 技術グリッドの大分類を表すアイコンのグラフィック
		/// </summary>
		string ClassIconGraphic {get;}
	}
}
