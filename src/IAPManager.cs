using System.Collections.Generic;

/// <summary>
/// Grants what a purchase holds to the player's save; an empty id grants nothing.
/// </summary>
public class IAPManager : MonoSingleton<IAPManager>
{
    public void AddItem(string id)
    {
        Add(SeniaPlayerData.instance.ListItem, id);
    }

    public void AddPartner(string id)
    {
        Add(SeniaPlayerData.instance.ListPartner, id);
    }

    public void AddWeapon(string id)
    {
        Add(SeniaPlayerData.instance.ListWeapon, id);
    }

    private void Add(List<string> list, string id)
    {
        if (!string.IsNullOrEmpty(id))
        {
            list.Add(id);
        }
    }
}
