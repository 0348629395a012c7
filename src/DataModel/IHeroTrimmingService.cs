namespace DataModel
{
    /// <summary>
    /// Looks up per-platform display strings for heroes by property name and purpose.
    /// </summary>
    public interface IHeroTrimmingService
    {
        /// <summary>
        /// どっかの画面でプラットフォーム関係なく表示したい時に使用する
        /// </summary>
        /// <param name="key">プロパティ名</param>
        /// <param name="purpose">purpose列にベタ書きした目的</param>
        string GetHeroTrimmingMaster(string key, string purpose);
    }
}
