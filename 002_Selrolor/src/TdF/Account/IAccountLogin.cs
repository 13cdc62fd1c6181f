/*
 * Defines the supported login methods and an account login contract that exposes login state,
 * logout with success and failure callbacks, and removal of stored login data.
 */
using UnityEngine;
using Selrolor.TdF;

namespace TdF.Account
{
    public enum LoginMethodType
    {
        None = 0,
        Device,
        Facebook
    }

    public interface IAccountLogin
    {
        bool IsLoggedIn { get; }

        void Logout(System.Action onSuccess, System.Action<System.Exception> onFail);

        void DeleteLoginData();
    }
}
