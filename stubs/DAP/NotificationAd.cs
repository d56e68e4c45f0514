// Replacement for the DAP ad SDK's NotificationAd, written from its callers in this repository. The notification ad is
// never filled: the Java side reports, from its own thread and through NotificationAdBridgeListenerProxy, that nothing
// was shown or clicked.
namespace DAP
{
    using System;
    using System.Threading;
    using UnityEngine;

    public static class NotificationAd
    {
        /// <summary>The result: whether the notification was shown, whether it was clicked.</summary>
        public static Action<bool, bool> Callback;

        public static void Load(int pid)
        {
            Loom.Initialize();
            var listener = new NotificationAdBridgeListenerProxy();
            var java = new Thread(() => listener.Invoke("result", new object[] { new NotificationResult() }));
            java.Start();
            java.Join();
        }

        /// <summary>The Java side's result object: not shown, not clicked.</summary>
        private sealed class NotificationResult : AndroidJavaObject
        {
            protected override object JavaCall(string methodName, object[] args)
            {
                if (methodName == "isSuccessfulView" || methodName == "isCallToActionClicked")
                {
                    return false;
                }
                return base.JavaCall(methodName, args);
            }
        }
    }
}
