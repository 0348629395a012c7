/*
 * Describes a queued virtual-money purchase: the platform, the store product id, the amount and
 * the managed money master id. Instances can be built from fields or from a string-keyed
 * dictionary, and Serialize writes the same four keys back, with the platform as an int.
 */
using System.Collections.Generic;

namespace Sisters
{
[System.Serializable]
public class VirtualMoneyQueue : IDLiteBase
{
    public PlatformType platform;
    public string product_id;
    public int amount;
    public int managed_virtual_money_m_id;

    public VirtualMoneyQueue(PlatformType platform, string product_id, int amount, int managed_virtual_money_m_id)
    {
        this.platform = platform;
        this.product_id = product_id;
        this.amount = amount;
        this.managed_virtual_money_m_id = managed_virtual_money_m_id;
    }

    public VirtualMoneyQueue(Dictionary<string, object> dict)
    {
        platform = (PlatformType) ParseInt(GetItem(dict, "platform"));
        // product_id is the only field here read with ParseNullableString instead of the int
        // parser. Serialize writes whatever value is stored back unchanged.
        product_id = ParseNullableString(GetItem(dict, "product_id"));
        amount = ParseInt(GetItem(dict, "amount"));
        managed_virtual_money_m_id = ParseInt(GetItem(dict, "managed_virtual_money_m_id"));
    }

    #region Object methods

    public override string ToString()
    {
        return "VirtualMoneyQueue" +
            "(platform=" + platform +
            ", product_id=" + product_id +
            ", amount=" + amount +
            ", managed_virtual_money_m_id=" + managed_virtual_money_m_id +
            ")";
    }

    #endregion

    #region Serialization

    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            { "platform", (int) platform },
            { "product_id", product_id },
            { "amount", amount },
            { "managed_virtual_money_m_id", managed_virtual_money_m_id },
        };
    }

    #endregion
}
} // namespace Sisters
