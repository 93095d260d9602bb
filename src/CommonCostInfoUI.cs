using UnityEngine.UI;

/// <summary>
/// A message dialog for a price; the caller decides whether its yes button can be pressed.
/// </summary>
public class CommonCostInfoUI : CommonInfoUI
{
    public Button YesBtn;
}
