// Stand-in for the online sign-in service: it signs in the account that the setting SIGNIN_ACCOUNT
// names; when it is unset, the user cancels.
using System;

namespace OnlineServices
{
    public static class SignIn
    {
        /// <summary>
        /// Calls back with the account, or with null when the user cancels.
        /// </summary>
        public static void SignInWithGoogle(Action<string> onDone)
        {
            onDone(Environment.GetEnvironmentVariable("SIGNIN_ACCOUNT"));
        }
    }
}
