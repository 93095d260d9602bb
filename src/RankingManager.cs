/// <summary>
/// The ranking mode; isActive while a ranking run is on.
/// </summary>
public class RankingManager : MonoSingleton<RankingManager>
{
    public bool isActive;
}
