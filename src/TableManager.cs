/*
 * Loads JSON tables and keeps them by name: the StartLoadTable coroutine deserializes the text
 * into T and stores it, and GameBoot runs that coroutine to its end before opening the settings
 * screen.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Loads the JSON tables "table/&lt;name&gt;" through ResourceManager and keeps them by name.
/// </summary>
public class TableManager : MonoSingleton<TableManager>
{
    private Dictionary<string, object> dicLoadedTable = new Dictionary<string, object>();

    public IEnumerator<float> StartLoadTable<T>(string tableName)
    {
        return ResourceManager.instance.StartLoad("table/" + tableName, (obj) =>
        {
            // Loading the same name again replaces the stored table.
            dicLoadedTable[tableName] = JsonConvert.DeserializeObject<T>(((TextAsset)obj).text);
        });
    }

    public T GetLoadedTable<T>(string tableName)
    {
        object table = null;
        dicLoadedTable.TryGetValue(tableName, out table);
        // A name that is not loaded yet gives null.
        return (T)table;
    }
}
