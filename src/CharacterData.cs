/// <summary>
/// The player's character in the save.
/// </summary>
public class CharacterData
{
    public int Level = 1;
}
