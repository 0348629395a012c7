/*
 * Records one gain of virtual money, with Apple-purchased, Google-purchased and free portions, and
 * presents it through IGainVirtualMoneyLog. Its fields, dictionary keys and serialization match
 * the consume history record one for one. The interface members compute the title, the purchased
 * sum and the total from those fields, and GainedAt maps to created_at.
 */
using System.Collections.Generic;

namespace Sisters
{
using DataModel;

[System.Serializable]
public class VirtualMoneyGainHistory : IDLiteBase, IGainVirtualMoneyLog
{
    public PlatformType platform;
    public int managed_virtual_money_m_id;
    public int apple_amount;
    public int google_amount;
    public int free_amount;
    public string name_id;
    public bool is_debug;
    public long created_at;

    public VirtualMoneyGainHistory(PlatformType platform, int managed_virtual_money_m_id, int apple_amount, int google_amount, int free_amount, string name_id, bool is_debug, long created_at)
    {
        this.platform = platform;
        this.managed_virtual_money_m_id = managed_virtual_money_m_id;
        this.apple_amount = apple_amount;
        this.google_amount = google_amount;
        this.free_amount = free_amount;
        this.name_id = name_id;
        this.is_debug = is_debug;
        this.created_at = created_at;
    }

    public VirtualMoneyGainHistory(Dictionary<string, object> dict)
    {
        // The platform arrives as an int and is cast to PlatformType; Serialize casts it back, so
        // the number must name a defined platform value.
        platform = (PlatformType) ParseInt(GetItem(dict, "platform"));
        managed_virtual_money_m_id = ParseInt(GetItem(dict, "managed_virtual_money_m_id"));
        apple_amount = ParseInt(GetItem(dict, "apple_amount"));
        google_amount = ParseInt(GetItem(dict, "google_amount"));
        free_amount = ParseInt(GetItem(dict, "free_amount"));
        // Only the key is stored. Translation happens later in Title, and serialization keeps the
        // key.
        name_id = ParseString(GetItem(dict, "name_id"));
        is_debug = ParseBool(GetItem(dict, "is_debug"));
        created_at = ParseLong(GetItem(dict, "created_at"));
    }

    #region Object methods

    public override string ToString()
    {
        return "VirtualMoneyGainHistory" +
            "(platform=" + platform +
            ", managed_virtual_money_m_id=" + managed_virtual_money_m_id +
            ", apple_amount=" + apple_amount +
            ", google_amount=" + google_amount +
            ", free_amount=" + free_amount +
            ", name_id=" + name_id +
            ", is_debug=" + is_debug +
            ", created_at=" + created_at +
            ")";
    }

    #endregion

    #region Serialization

    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            { "platform", (int) platform },
            { "managed_virtual_money_m_id", managed_virtual_money_m_id },
            { "apple_amount", apple_amount },
            { "google_amount", google_amount },
            { "free_amount", free_amount },
            { "name_id", name_id },
            { "is_debug", is_debug },
            { "created_at", created_at },
        };
    }

    #endregion

    #region IGainVirtualMoneyLog members

    public PlatformType Platform {
        get {
            return platform;
        }
    }

    public string Title {
        get {
            // Translated through Localizer on each read rather than cached.
            return Localizer.Translate(name_id);
        }
    }

    public VirtualMoneyCategory VirtualMoneyType {
    get {
        // The category is fixed for every gain record and does not depend on any field.
        return VirtualMoneyCategory.money;
    }
    }

    public int VirtualMoneyMId {
        get {
            return managed_virtual_money_m_id;
        }
    }

    public int PurchasedVirtualMoney {
        get {
            // Apple and Google portions are added regardless of platform. For example, apple 0 and
            // google 300 give 300.
            return apple_amount + google_amount;
        }
    }

    public int FreeVirtualMoney {
        get {
            return free_amount;
        }
    }

    public int TotalVirtualMoney {
        get {
            // Purchased plus free. For example, apple 0, google 300 and free 25 give 325.
            return apple_amount + google_amount + free_amount;
        }
    }

    public long GainedAt {
        get {
            // Exposes the stored created_at value unchanged.
            return created_at;
        }
    }

    #endregion
}
} // namespace Sisters
