/*
 * Records one spend of virtual money, with the amount split into Apple-purchased, Google-purchased
 * and free portions, and presents it through IConsumeVirtualMoneyLog. The dictionary constructor
 * and Serialize use identical keys, and the platform is carried as an int in both directions. The
 * interface members derive display values from the stored fields rather than storing their own.
 */
using System.Collections.Generic;

namespace Sisters
{
using DataModel;

[System.Serializable]
public class VirtualMoneyConsumeHistory : IDLiteBase, IConsumeVirtualMoneyLog
{
    public PlatformType platform;
    public int managed_virtual_money_m_id;
    public int apple_amount;
    public int google_amount;
    public int free_amount;
    public string name_id;
    public bool is_debug;
    public long created_at;

    public VirtualMoneyConsumeHistory(PlatformType platform, int managed_virtual_money_m_id, int apple_amount, int google_amount, int free_amount, string name_id, bool is_debug, long created_at)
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

    public VirtualMoneyConsumeHistory(Dictionary<string, object> dict)
    {
        // PlatformType is stored as its int value; Serialize writes (int) platform back under the
        // same key.
        platform = (PlatformType) ParseInt(GetItem(dict, "platform"));
        managed_virtual_money_m_id = ParseInt(GetItem(dict, "managed_virtual_money_m_id"));
        apple_amount = ParseInt(GetItem(dict, "apple_amount"));
        google_amount = ParseInt(GetItem(dict, "google_amount"));
        free_amount = ParseInt(GetItem(dict, "free_amount"));
        // name_id is kept as the raw key; only Title translates it, and Serialize writes the
        // untranslated value.
        name_id = ParseString(GetItem(dict, "name_id"));
        is_debug = ParseBool(GetItem(dict, "is_debug"));
        created_at = ParseLong(GetItem(dict, "created_at"));
    }

    #region Object methods

    public override string ToString()
    {
        return "VirtualMoneyConsumeHistory" +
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

    #region IConsumeVirtualMoneyLog members

    public PlatformType Platform {
        get {
            return platform;
        }
    }

    public string Title {
        get {
            // Localizer.Translate is called on every read, so the title follows whatever the
            // localizer returns at that moment.
            return Localizer.Translate(name_id);
        }
    }

    public VirtualMoneyCategory VirtualMoneyType {
    get {
        // Every record of this type reports the money category, whatever its fields hold.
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
            // Both store amounts are added whichever platform the record names. For example,
            // apple_amount 100 with google_amount 0 gives 100 even on a Google record.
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
            // This is the purchased sum plus the free amount. For example, apple 100, google 20
            // and free 50 give 170.
            return apple_amount + google_amount + free_amount;
        }
    }

    public long ConsumedAt {
        get {
            return created_at;
        }
    }

    public bool IsDeletionByGM {
        get {
            // These records never report a GM deletion.
            return false;
        }
    }

    #endregion
}
} // namespace Sisters
