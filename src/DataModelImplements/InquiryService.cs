/*
 * Builds one inquiry entry per InquiryType value, each pairing a title key with a mail address
 * key. GetInquiries fills a cached list on its first call by running GetInquiry over the values
 * Enum.GetValues returns. GetInquiry builds a fresh entry on each call from the two private key
 * lookups.
 */
using System;
using System.Collections.Generic;
using DataModel;

namespace DataModelImplements
{
    public class InquiryService : IInquiryService
    {
        private List<IInquiry> inquiries;

        public InquiryService()
        {
        }

        /// <summary>
        /// After the first call this returns the same cached list, so a caller that edits it
        /// changes what later callers get.
        /// </summary>
        public List<IInquiry> GetInquiries()
        {
            if (inquiries == null)
            {
                inquiries = new List<IInquiry>();
                foreach (var type in Enum.GetValues(typeof(InquiryType)))
                {
                    inquiries.Add(GetInquiry((InquiryType)type));
                }
            }

            return inquiries;
        }

        public IInquiry GetInquiry(InquiryType type)
        {
            return new Inquiry() { TitleKey = GetTitleKeyByType(type), MailAddressKey = GetMailAddressKeyByType(type), Type = type };
        }

        private string GetTitleKeyByType(InquiryType type)
        {
            switch (type)
            {
                case InquiryType.Error:
                    return "HELP_INQUIRY_LIST_MEIL_1";
                case InquiryType.Purchase:
                    return "HELP_INQUIRY_LIST_MEIL_2";
                case InquiryType.Opinion:
                    return "HELP_INQUIRY_LIST_MEIL_3";
                case InquiryType.Ban:
                    return "HELP_INQUIRY_LIST_MEIL_4";
                case InquiryType.Other:
                    return "HELP_INQUIRY_LIST_MEIL_5";
                case InquiryType.SyncBattle:
                    return "HELP_INQUIRY_LIST_MEIL_6";
                // Any InquiryType value without a case here throws, and that makes GetInquiries
                // throw too, so each new enum member needs a title key.
                default:
                    throw new Exception();
            }
        }

        private string GetMailAddressKeyByType(InquiryType type)
        {
            switch (type)
            {
                case InquiryType.SyncBattle:
                    return "CUSTOMER_SUPPORT_SYNC_MAIL_ADDRESS";
                case InquiryType.Error:
                case InquiryType.Purchase:
                case InquiryType.Opinion:
                case InquiryType.Ban:
                case InquiryType.Other:
                default:
                    // SyncBattle is the only type with its own address key; every other value,
                    // including any unlisted one, falls through to this default.
                    return "CUSTOMER_SUPPORT_MAIL_ADDRESS";
            }
        }
    }
}
