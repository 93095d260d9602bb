using System.Collections.Generic;
using MovementEffects;
using UnityEngine;

/// <summary>
/// The game's start, placed in the first scene: once resources and localization are ready it loads
/// the shop and partner tables and opens the settings screen.
/// </summary>
public class GameBoot : MonoBehaviour
{
    private void Start()
    {
        Timing.RunCoroutine(StartGame());
    }

    private IEnumerator<float> StartGame()
    {
        // LocalizationManager loads its table as soon as it exists, so it is created only after the
        // asset bundles are ready.
        while (!ResourceManager.instance.IsAssetBundleManagerInitialized || !LocalizationManager.instance.IsInitialized)
        {
            yield return Timing.WaitForOneFrame;
        }

        yield return Timing.WaitUntilDone(Timing.RunCoroutine(TableManager.instance.StartLoadTable<ShopTable>("shop")));
        yield return Timing.WaitUntilDone(Timing.RunCoroutine(TableManager.instance.StartLoadTable<PartnerTable>("partner")));
        UIManager.instance.OpenUI<SettingsUI>("UI/ui_settings", null, UIManager.TransferEffect.NONE, false);
    }
}
