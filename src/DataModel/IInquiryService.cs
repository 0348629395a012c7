/*
 * Looks up inquiry entries, either the whole list or one by InquiryType.
 */
using System.Collections.Generic;

namespace DataModel
{
    public interface IInquiryService
    {
        /// <summary>
        /// お問い合わせ情報を取得
        /// </summary>
        List<IInquiry> GetInquiries();

        /// <summary>
        /// 指定したタイプのお問い合わせ情報を取得
        /// </summary>
        IInquiry GetInquiry(InquiryType type);
    }
}
