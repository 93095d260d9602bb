using System.Collections.Generic;

/// <summary>
/// The "partner" table: partner id to its row.
/// </summary>
public class PartnerTable
{
    public Dictionary<int, PartnerData> dicTableData;
}
