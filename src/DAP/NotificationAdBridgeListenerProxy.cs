using UnityEngine;

namespace DAP
{
    /// <summary>
    /// NotificationAdBridge callback proxy.
    /// Converts messages from the Android side to NotificationAd events.
    /// </summary>
    class NotificationAdBridgeListenerProxy : AndroidJavaProxy
    {
        // Constructor
        public NotificationAdBridgeListenerProxy() : base("com.dianxinos.outerads.ad.notification.INotificationCallback")
        {
        }

        /// <summary>
        /// Callback notification that shows the notification.
        /// </summary>
        /// <param name="adResult">The Android result object, read for whether the notification was shown and whether it was clicked.</param>
        void result(AndroidJavaObject adResult)
        {
            // The proxy callback runs on an Android thread, so the result is read and the callback
            // raised from Unity's main thread.
            Loom.QueueOnMainThread(() =>
            {
                bool isSuccessfulView = adResult.Call<bool>("isSuccessfulView");
                bool isCallToActionClicked = adResult.Call<bool>("isCallToActionClicked");
                // With no subscriber the result is dropped.
                if (NotificationAd.Callback != null)
                {
                    NotificationAd.Callback(isSuccessfulView, isCallToActionClicked);
                }
            });
        }
    }
}
