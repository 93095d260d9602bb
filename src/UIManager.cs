using System;

/// <summary>
/// Opens screens from their prefabs through ResourceManager.
/// </summary>
public class UIManager : MonoSingleton<UIManager>
{
    public enum TransferEffect
    {
        NONE,
        FADE
    }

    /// <summary>
    /// onOpened gets the screen's component T once the prefab is loaded and instantiated; nothing is
    /// drawn here, so the effect changes nothing.
    /// </summary>
    public void OpenUI<T>(string path, Action<T> onOpened, TransferEffect effect, bool closeOthers)
        where T : SeniaUIBase
    {
        ResourceManager.instance.LoadGameObject<T>(path, (ui) =>
        {
            if (ui != null && onOpened != null)
            {
                onOpened(ui);
            }
        });
    }
}
