/*
 * Holds the store product, sale product and managed virtual-money master tables in arrays read
 * once at construction, and answers every query by filtering those arrays in memory. Sale queries
 * take a timestamp and keep only products whose sale window contains it.
 */
using Sisters;
using DataStorage;
using System.Linq;
using System.Collections.Generic;

//======================================================
// Purchaseマスターリポジトリ Sqliteクラス
//======================================================
public class PurchaseMasterRepositorySqlite : IPurchaseMasterRepository
{
    private AppleProductMaster[] apples;
    private GoogleProductMaster[] googles;
    private AppleSaleProductMaster[] appleSales;
    private GoogleSaleProductMaster[] googleSales;
    private ManagedVirtualMoneyMaster[] managedVirtualMoney;

    // コンストラクタ
    public PurchaseMasterRepositorySqlite(SqliteConnection conn)
    {
        // マスターデータを一時的にメモリに保存しておく
        this.apples = AppleProductMaster.LoadAll(conn, string.Empty).ToArray();
        this.googles = GoogleProductMaster.LoadAll(conn, string.Empty).ToArray();
        this.appleSales = AppleSaleProductMaster.LoadAll(conn, string.Empty).ToArray();
        this.googleSales = GoogleSaleProductMaster.LoadAll(conn, string.Empty).ToArray();
        this.managedVirtualMoney = ManagedVirtualMoneyMaster.LoadAll(conn, string.Empty).ToArray();
    }

    public IList<AppleProductMaster> GetAppleProductMasters()
    {
        // The array is returned as an IList, so callers share it, and Add or Remove on it throw
        // NotSupportedException.
        return this.apples;
    }

    public AppleProductMaster GetAppleProductMaster(string productId)
    {
        return this.apples.FirstOrDefault(t => t.product_id == productId);
    }

    public IList<GoogleProductMaster> GetGoogleProductMasters()
    {
        return this.googles;
    }

    public GoogleProductMaster GetGoogleProductMaster(string productId)
    {
        return this.googles.FirstOrDefault(t => t.product_id == productId);
    }

    public IList<AppleSaleProductMaster> GetAppleSaleProductMasters(System.Int64 timestamp)
    {
        // Sale windows are half-open: with sale_start 100 and sale_end 200, timestamp 199 matches
        // and 200 does not; each call returns a new list.
        return this.appleSales.Where(t => t.sale_start <= timestamp && timestamp < t.sale_end).ToList();
    }

    public IList<GoogleSaleProductMaster> GetGoogleSaleProductMasters(System.Int64 timestamp)
    {
        return this.googleSales.Where(t => t.sale_start <= timestamp && timestamp < t.sale_end).ToList();
    }

    public ManagedVirtualMoneyMaster GetManagedVirtualMoneyMaster(int managedVirtualMoneyMId)
    {
        // Returns the first row with that id in load order, or the default when none exists.
        return this.managedVirtualMoney.FirstOrDefault(t => t.managed_virtual_money_m_id == managedVirtualMoneyMId);
    }

    public ManagedVirtualMoneyMaster GetManagedVirtualMoneyMaster(VirtualMoneyCategory category, int? relationalId)
    {
        // Both the category and the relational id must match, and the first such row wins.
        return this.managedVirtualMoney.FirstOrDefault(t => t.virtual_money_category == category &&
                                                            t.relational_id == relationalId);
    }

    public IList<ManagedVirtualMoneyMaster> GetManagedVirtualMoneyMasters(VirtualMoneyCategory category)
    {
        // Collects every row of the category into a new list, which is empty when none match.
        return this.managedVirtualMoney.Where(t => t.virtual_money_category == category).ToList();
    }

    public AppleSaleProductMaster GetAppleSaleProductMasterBySaleProductId(int saleProductId)
    {
        // Looks up by sale_product_id without checking the sale window, so a sale that has ended
        // is still found.
        return this.appleSales.FirstOrDefault(t => t.sale_product_id == saleProductId);
    }

    public GoogleSaleProductMaster GetGoogleSaleProductMasterBySaleProductId(int saleProductId)
    {
        return this.googleSales.FirstOrDefault(t => t.sale_product_id == saleProductId);
    }
}
