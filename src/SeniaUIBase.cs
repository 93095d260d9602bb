using UnityEngine;

/// <summary>
/// Base of the game's screens, which UIManager opens from prefabs.
/// </summary>
public class SeniaUIBase : MonoBehaviour
{
    public const string SOUNDFX_BTN_SOUND_CLICK = "btn_click";

    public virtual void OnClickCloseBtn()
    {
        Destroy(gameObject);
    }

    protected virtual void OnDestroy()
    {
    }
}
