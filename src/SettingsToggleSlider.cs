using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// An on/off switch of the settings screen: a tap flips it and hands itself and its new state to
/// the handler that onValueChanged is wired to.
/// </summary>
public class SettingsToggleSlider : MonoBehaviour
{
    [Serializable]
    public class ToggleEvent : UnityEvent<SettingsToggleSlider, bool>
    {
    }

    public ToggleEvent onValueChanged = new ToggleEvent();
    public GameObject goOn;

    private bool isOn;

    /// <summary>
    /// 1 is on, anything else off.
    /// </summary>
    public void Setup(int value)
    {
        SetOn(value == 1);
    }

    public void OnClickToggle()
    {
        SetOn(!isOn);
        onValueChanged.Invoke(this, isOn);
    }

    private void SetOn(bool on)
    {
        isOn = on;
        goOn.SetActive(on);
    }
}
