/// <summary>
/// Helpers shared by the game's scripts.
/// </summary>
public static class ZalvanoUtility
{
    /// <summary>
    /// True for null and for an engine object that has been destroyed.
    /// </summary>
    public static bool IsNullOrDestroyed(object obj)
    {
        return obj == null || (obj is UnityEngine.Object && (UnityEngine.Object)obj == null);
    }
}
