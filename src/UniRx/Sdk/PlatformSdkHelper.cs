/*
 * Bridges Unity to a native Android SDK by calling methods on the current Unity player activity
 * and passing the SDK's JSON replies on as id and data events. One persistent instance is kept.
 * Awake registers this object's name with the SDK, Start reads the login-form and debug flags, and
 * JsonMessage parses incoming replies for OnSdkMessage subscribers. Outgoing calls and config
 * reads catch exceptions, log them and fall back to a default, so native failures do not throw
 * into game code. The Escape key is sent on as an exit request.
 */
#define JSON

using System;
using UnityEngine;

namespace UniRx.Sdk {
    [AddComponentMenu("UniRx/PlatformSdk/PlatformSdkHelper")]
    public class PlatformSdkHelper : MonoBehaviour, IPlatformSdkHelper
    {
        /// <summary>
        /// Field names must match the JSON keys, since JsonUtility maps by field name.
        /// </summary>
        [Serializable]
        public class SdkMessage
        {
            public int    msgId;
            public string data;
        }

        private AndroidJavaObject _sdk;

        public bool HasLoginForm { get; protected set; }
        public bool IsDebug { get; protected set; }

        /// <summary>
        /// Raised from JsonMessage with the parsed id and the raw data string.
        /// </summary>
        public event Action<int, string> OnSdkMessage;

        public static PlatformSdkHelper Instance { get; private set; }
        public static bool IsActive { get { return Instance != null; } }

        /// <summary>
        /// Tells the native side which GameObject name to address its messages to.
        /// </summary>
        public void SetUnityTarget(string name)
        {
            SdkCallMethod("requestSetUnityTarget", name);
        }
        public void Call(string method, params object[] args)
        {
            SdkCallMethod(method, args);
        }
        public void Login()
        {
            SdkCallMethod("requestLogin");
        }
        public void SwitchUser()
        {
            SdkCallMethod("requestSwitchUser");
        }
        public void Logout()
        {
            SdkCallMethod("requestLogout");
        }
        public void Exit()
        {
            SdkCallMethod("requestExit");
        }

        public bool GetBoolean(string key)
        {
            return GetConfig("requestBoolean", key, false);
        }
        public int GetInteger(string key)
        {
            return GetConfig("requestInteger", key, 0);
        }
        public string GetString(string key)
        {
            return GetConfig("requestString", key, (string)null);
        }
        /// <summary>
        /// On any exception this logs and returns the default, so GetBoolean gives false,
        /// GetInteger 0 and GetString null.
        /// </summary>
        private T GetConfig<T>(string method, string key, T defval)
        {
            try
            {
                return Sdk.Call<T>(method, key);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                return defval;
            }
        }

        private void SdkCallMethod(string method, params object[] args)
        {
            try
            {
                Sdk.Call(method, args);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        private AndroidJavaObject GetAndroidJavaObject()
        {
            var playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            return playerClass.GetStatic<AndroidJavaObject>("currentActivity");
        }
        /// <summary>
        /// A failed or null lookup leaves _sdk unset, so the next call tries again.
        /// </summary>
        AndroidJavaObject Sdk
        {
            get
            {
                if (_sdk != null) return _sdk;
                return _sdk = GetAndroidJavaObject();
            }
        }

        protected virtual void Awake()
        {
            // A second copy destroys its own GameObject, so only the first instance stays
            // registered and receives messages.
            if (Instance != null) {
                if (Instance != this) {
                    GameObject.Destroy(gameObject);
                }
                return ;
            }
            GameObject.DontDestroyOnLoad(gameObject);
            SetUnityTarget(gameObject.name);
            Instance = this;
        }

        protected virtual void Start()
        {
            // Read in Start, after Awake has registered the target; until then both flags are
            // false.
            HasLoginForm = GetBoolean("HAS_LOGIN_FORM");
            IsDebug      = GetBoolean("IS_DEBUG");
        }

        /// <summary>
        /// This receives messages sent to this object by name. With no subscribers, messages are
        /// dropped (traced only in debug); a parse error or a subscriber's exception is logged.
        /// </summary>
        protected void JsonMessage(string json)
        {
            if (OnSdkMessage == null) {
                if (IsDebug) Debug.LogFormat("JsonMessage({0})", json);
                return;
            }
            try
            {
                var sm = new SdkMessage();
                // A fresh object is filled each time; keys missing from the JSON leave msgId 0 and
                // data null.
                JsonUtility.FromJsonOverwrite(json, sm);
                OnSdkMessage(sm.msgId, sm.data);
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("JsonMessage({0}) {1}", json, ex.Message);
            }
        }

        protected virtual void OnDestroy()
        {
            // Only the registered instance clears Instance, so a destroyed duplicate leaves it in
            // place.
            if (Instance == this) {
                Instance = null;
            }
        }

        protected virtual void Update()
        {
            // On Android the back button reports as Escape, so pressing back asks the SDK to exit.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                Exit();
            }
        }
    }
}
