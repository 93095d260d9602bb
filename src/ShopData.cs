/// <summary>
/// One row of the "shop" table: what a purchase grants.
/// </summary>
public class ShopData
{
    public string item_0;
    public string partner_0;
    public string weapon_0;
}
