namespace DataModel
{
    /// <summary>
    /// One inquiry destination. It holds only lookup keys, so each platform can resolve its own
    /// title and mail address.
    /// </summary>
    public interface IInquiry
    {
        /// <summary>
        /// 各プラットフォームのタイトルのキー
        /// </summary>
        string TitleKey { get; }

        /// <summary>
        /// 各プラットフォームのメールアドレスのキー
        /// </summary>
        string MailAddressKey { get; }

        /// <summary>
        /// お問い合わせのタイプ
        /// </summary>
        InquiryType Type { get; }
    }
}
