/*
 * Requests ads from the native SDK by placement key and routes the SDK's result messages to the
 * caller's callbacks. Each Show call stores one set of four callbacks, replacing any earlier set,
 * then asks PlatformSdkHelper to show the ad; with no helper, the failure callback runs at once.
 * SDK messages 1 to 4 mean failed, finished, clicked and skipped. A banner is requested when a
 * level scene loads, and subscriptions are made in GameSetup and removed in GameDestroy.
 */
using System;

namespace UniRx.Sdk
{
    using GameFramework.GameObjects.Components;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    public class SdkAdvertising : SingletonPersistant<SdkAdvertising>
	{
		/// <summary>
		/// Only one request is pending at a time; a new request overwrites any callbacks that have
		/// not fired.
		/// </summary>
		Action finishedCallback;
		Action clickedCallback;
		Action skippedCallback;
		Action failedCallback;

		/// <summary>
		/// The SDK subscription is made only if the helper already exists here; a helper created
		/// later is not subscribed by this code.
		/// </summary>
		protected override void GameSetup()
		{
			if (PlatformSdkHelper.IsActive) {
				PlatformSdkHelper.Instance.OnSdkMessage += OnSdkMessage;
			}
			SceneManager.sceneLoaded += OnSceneManagerSceneLoaded;
		}
		
		void OnSceneManagerSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			// Only scenes whose names contain "-Level-" get a banner, and a zero time scale, as
			// set by pausing, skips it.
			if (scene.name.Contains("-Level-") && PlatformSdkHelper.IsActive && Time.timeScale > 0) {
				ShowBannerAds();
			}
		}

		/// <summary>
		/// Unsubscribes what GameSetup subscribed so neither source keeps calling this object.
		/// </summary>
		protected override void GameDestroy()
		{
			if (PlatformSdkHelper.IsActive)
			{
				PlatformSdkHelper.Instance.OnSdkMessage -= OnSdkMessage;
			}
			SceneManager.sceneLoaded -= OnSceneManagerSceneLoaded;
			base.GameDestroy();
		}

		public void ShowBannerAds()
		{
			if (PlatformSdkHelper.IsActive) PlatformSdkHelper.Instance.Call("showBannerAds");
		}

		public void HideBannerAds()
		{
			if (PlatformSdkHelper.IsActive) PlatformSdkHelper.Instance.Call("hideBannerAds");
		}
		
		public void ShowReliveAds(Action onFinished, Action onClicked, Action onSkipped, Action onFailed) {
			ShowAdvertising("relive", onFinished, onClicked, onSkipped, onFailed);
		}

		public void ShowRewardAds(Action onFinished, Action onClicked, Action onSkipped, Action onFailed) {
			ShowAdvertising("reward", onFinished, onClicked, onSkipped, onFailed);
		}

		public void ShowDeathAds(Action onFinished, Action onClicked, Action onSkipped, Action onFailed) {
			ShowAdvertising("death", onFinished, onClicked, onSkipped, onFailed);
		}

		public void ShowPauseAds(Action onFinished, Action onClicked, Action onSkipped, Action onFailed) {
			ShowAdvertising("pause", onFinished, onClicked, onSkipped, onFailed);
		}

		public void ShowLevelAds(Action onFinished, Action onClicked, Action onSkipped, Action onFailed)
		{
			ShowAdvertising("level", onFinished, onClicked, onSkipped, onFailed);
		}
		
		public void ShowCoinsAds(Action onFinished, Action onClicked, Action onSkipped, Action onFailed) {
			ShowAdvertising("coins", onFinished, onClicked, onSkipped, onFailed);
		}
		
		/// <summary>
		/// Callbacks are stored before the native call so a reply finds them.
		/// </summary>
		private void ShowAdvertising(string key, Action onFinished, Action onClicked, Action onSkipped, Action onFailed) {
			finishedCallback = onFinished;
			clickedCallback  = onClicked;
			skippedCallback  = onSkipped;
			failedCallback   = onFailed;

			if (PlatformSdkHelper.IsActive)
			{
				PlatformSdkHelper.Instance.Call("showAdvertising", key);
			}
			else {
				HandleAdsFailed();
			}
		}

		/// <summary>
		/// Each callback is cleared as it fires, so a repeated native message is ignored, and a request
		/// made from within the callback keeps its own callbacks.
		/// </summary>
		void HandleAdsFinished() {
			if (finishedCallback != null) {
				var callback = finishedCallback;
				finishedCallback = null;
				callback.Invoke();
			}
		}

		/// <summary>
		/// Cleared before invoking, so a repeated click message has no effect.
		/// </summary>
		void HandleAdsClicked() {
			if (clickedCallback != null) {
				var callback = clickedCallback;
				clickedCallback = null;
				callback.Invoke();
			}
		}

		void HandleAdsFailed() {
			if (failedCallback != null) {
				var callback = failedCallback;
				failedCallback = null;
				callback.Invoke();
			}
		}

		void HandleAdsSkipped() {
			if (skippedCallback != null) {
				var callback = skippedCallback;
				skippedCallback = null;
				callback.Invoke();
			}
		}

		/// <summary>
		/// Only the id is read, and any id outside 1 to 4 is ignored.
		/// </summary>
		void OnSdkMessage(int msgId, string json) {
			switch(msgId) {
				case 1: HandleAdsFailed   (); break;
				case 2: HandleAdsFinished (); break;
				case 3: HandleAdsClicked  (); break;
                case 4: HandleAdsSkipped(); break;
            }
        }
    }

}
