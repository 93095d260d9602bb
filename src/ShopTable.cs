using System.Collections.Generic;

/// <summary>
/// The "shop" table: shop id to its row.
/// </summary>
public class ShopTable
{
    public Dictionary<string, ShopData> dicTableData;

    /// <summary>
    /// Null for an unknown id.
    /// </summary>
    public ShopData GetShopData(string id)
    {
        ShopData data = null;
        dicTableData.TryGetValue(id, out data);
        return data;
    }
}
