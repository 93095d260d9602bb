using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OnlineServices;

/// <summary>
/// The player's online account: sign-in, and the save kept in the cloud for the account.
/// </summary>
public class SeniaLoginManager : MonoSingleton<SeniaLoginManager>
{
    public enum ReturnCode
    {
        Success = 0,
        User_Cancel = 12501
    }

    private string account;

    public bool IsLogined
    {
        get { return account != null; }
    }

    public void LoginFirebaseWithGoogle(Action<bool, string, ReturnCode> callback)
    {
        SignIn.SignInWithGoogle((signedInAccount) =>
        {
            account = signedInAccount;
            if (IsLogined)
            {
                callback(true, "signed in: " + account, ReturnCode.Success);
            }
            else
            {
                callback(false, "sign-in cancelled by the user", ReturnCode.User_Cancel);
            }
        });
    }

    public void Logout()
    {
        account = null;
    }

    /// <summary>
    /// Fails when the account has no cloud save.
    /// </summary>
    public void LoadData(Action<bool, string> callback)
    {
        string saveText = CloudSave.Read(account);
        callback(saveText != null, saveText);
    }

    public void SaveData(string saveText)
    {
        CloudSave.Write(account, saveText);
    }

    /// <summary>
    /// Stamps the cloud save with the time it was last loaded, which the next LoadData carries.
    /// </summary>
    public void SaveLastLoadTime(long lastLoadTime, Action<bool> callback)
    {
        var save = JObject.Parse(CloudSave.Read(account));
        save["LastLoadTime"] = lastLoadTime;
        CloudSave.Write(account, save.ToString(Formatting.None));
        callback(true);
    }
}
