using System;

namespace UniRx.Sdk {
    /// <summary>
    /// The platform SDK bridge: native login, logout, switch user and exit, config reads, calls to the
    /// native side by method name, and the stream of native messages (message id, data).
    /// </summary>
    public interface IPlatformSdkHelper
    {
        bool HasLoginForm { get; }
        bool IsDebug { get; }

        event Action<int, string> OnSdkMessage;

        void SetUnityTarget(string name);
        void Call(string method, params object[] args);
        void Login();
        void SwitchUser();
        void Logout();
        void Exit();

        bool GetBoolean(string key);
        int GetInteger(string key);
        string GetString(string key);
    }
}
