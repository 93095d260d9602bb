using System;

/// <summary>
/// The login screen of the settings; its login button runs the given action.
/// </summary>
public class SettingsLoginUI : SeniaUIBase
{
    private Action onLogin;

    public void Setup(Action login)
    {
        onLogin = login;
    }

    public void OnClickLogin()
    {
        onLogin();
        OnClickCloseBtn();
    }
}
