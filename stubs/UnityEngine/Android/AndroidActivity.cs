// Stand-in for the Android side of the platform SDK (sign-in and ads): the activity that UnityPlayer's currentActivity
// gives. Config values come from a table, requestLogin signs in as a guest, and every ad request is answered "failed"
// unless a test's own call set other answers. Answers come on a later frame, as UnitySendMessage(target, "JsonMessage",
// json) to the object named in requestSetUnityTarget.
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    public sealed class AndroidActivity : AndroidJavaObject
    {
        private const int AdFailed = 1;

        private readonly Dictionary<string, object> config = new Dictionary<string, object>
        {
            { "HAS_LOGIN_FORM", false },
            { "IS_DEBUG", false },
            { "isLoggedIn", false }
        };

        private string unityTarget;
        private int[] nextAdAnswers;

        internal static AndroidActivity Current { get; private set; } = new AndroidActivity();

        /// <summary>A fresh device: signed out, no target, no answers set.</summary>
        internal static void Reset()
        {
            Current = new AndroidActivity();
        }

        /// <summary>
        /// Test only: the next ad request is answered with these message ids, in order, instead of "failed" (1).
        /// </summary>
        public static void SetNextAdAnswersForTests(params int[] msgIds)
        {
            Current.nextAdAnswers = msgIds;
        }

        protected override object JavaCall(string methodName, object[] args)
        {
            switch (methodName)
            {
                case "requestSetUnityTarget":
                    unityTarget = (string)args[0];
                    return null;
                case "requestBoolean":
                case "requestInteger":
                case "requestString":
                    object value;
                    if (config.TryGetValue((string)args[0], out value))
                    {
                        return value;
                    }
                    return methodName == "requestBoolean" ? false : methodName == "requestInteger" ? (object)0 : null;
                case "requestLogin":
                case "requestSwitchUser":
                    config["isLoggedIn"] = true;
                    return null;
                case "requestLogout":
                    config["isLoggedIn"] = false;
                    return null;
                case "requestExit":
                    Application.Quit();
                    return null;
                case "showBannerAds":
                case "hideBannerAds":
                    return null;
                case "showAdvertising":
                    var answers = nextAdAnswers ?? new[] { AdFailed };
                    nextAdAnswers = null;
                    var key = (string)args[0];
                    Runtime.QueueSceneWork(() => Array.ForEach(answers, msgId => UnitySendMessage(string.Format("{{\"msgId\":{0},\"data\":\"{1}\"}}", msgId, key))));
                    return null;
            }
            return base.JavaCall(methodName, args);
        }

        private void UnitySendMessage(string json)
        {
            var target = unityTarget != null ? GameObject.Find(unityTarget) : null;
            if (target != null)
            {
                target.SendMessage("JsonMessage", json);
            }
        }
    }
}
