using System.Collections.Generic;

/// <summary>
/// The "localization" table: id to its texts.
/// </summary>
public class LocalizationTable
{
    public Dictionary<string, LocalizationData> dicTableData;
}
