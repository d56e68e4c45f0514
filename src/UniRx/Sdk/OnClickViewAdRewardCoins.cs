/*
 * Lets the player watch an ad for coins, with a daily cap per UTC day and a minimum gap between
 * views. Three preference keys hold the next reset date, the current view count and the last view
 * time. Each click first resets these once the reset date has passed. It then either requests a
 * coins ad, shows the wait remaining, or shows that the daily cap is reached. Coins are added and
 * the count raised only when an ad finishes, through OnAdvertComplete.
 */
#define JSON //scripting.define
using System;
using System.Globalization;
using GameFramework.GameStructure;
using GameFramework.Localisation;
using GameFramework.Preferences;
using GameFramework.UI.Buttons.Components.AbstractClasses;
using GaldaRix.UI.Other.Components;
using UnityEngine;

namespace UniRx.Sdk
{   
	public class OnClickViewAdRewardCoins : OnButtonClick
	{
		const string kNextPrizeDate = "DailyCoins.Date";	// 下一次计数时间
		const string kAdsViewCount = "DailyCoins.ViewCount";// 计算广告奖励次数
		const string kAdsViewTime = "DailyCoins.ViewTime"; // 最后一次看广告的时间
		[Tooltip("每天观看广告赚取金币的次数限制")]
		public int limitedAdsViewCount = 10;
		[Tooltip("两次观看广告之间的时间间隔（秒）")]
		public int intervalAdsViewSeconds = 300;
		[Tooltip("每次观看广告获得的金币")]
		public int rewardCoins = 100;
		
		public override void OnClick()
		{
			if (PreferencesFactory.HasKey(kNextPrizeDate)) {
				// 超过计数时间，重置时间计数器
				var nextDate = DateTime.UtcNow.Date.AddDays(1);
				// Dates are written and parsed with the invariant culture, so the stored text
				// reads back the same under any device locale.
				nextDate = DateTime.Parse(PreferencesFactory.GetString(kNextPrizeDate,
					nextDate.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
				var ts = nextDate.Subtract(DateTime.UtcNow);
				// A negative span means the stored UTC midnight has passed, so the count and timer
				// reset.
				if (ts.TotalSeconds < 0) {
					ResetPrizePrefs();
				}
			} else {
				// With no stored date yet, counters start fresh.
				ResetPrizePrefs();
			}
			
			// With a cap of 10, counts 0 through 9 may still watch.
			if (PreferencesFactory.GetInt(kAdsViewCount, 0) < limitedAdsViewCount) {
				// 日期未到，计算观看时间间隔，返回剩余时间
				var lastTime = DateTime.Parse(PreferencesFactory.GetString(kAdsViewTime, DateTime.UtcNow.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
				var ts = DateTime.UtcNow.Subtract(lastTime);
				if (ts.TotalSeconds >= intervalAdsViewSeconds) {
					SdkAdvertising.Instance.ShowCoinsAds(OnAdvertComplete, null, null, null);
				} else {
					// Example: an interval of 300 with the last view 110 seconds ago gives 190,
					// shown as 3 minutes 10 seconds; whole hours are dropped by the modulo.
					var secondsLeft =
						(int) (intervalAdsViewSeconds - DateTime.UtcNow.Subtract(lastTime).TotalSeconds);
					var minutes = secondsLeft % 3600 / 60; 
					var seconds = secondsLeft % 3600 % 60;
					var msg = GlobalLocalisation.FormatText("Ads.DailyCoins.Delay", minutes, seconds);
					SystemMessage.Show(msg, 2);
				}
			} else {
				var msg = GlobalLocalisation.GetText("Ads.DailyCoins.End");
				SystemMessage.Show(msg, 2f);
			}
		}
		/// <summary>
		/// Reached only as the finished callback, since null is passed for clicked, skipped and
		/// failed, so those outcomes give no coins.
		/// </summary>
		void OnAdvertComplete() {
			// 广告看完后，给玩家金币，记录状态
			var viewCount = PreferencesFactory.GetInt(kAdsViewCount, 0) + 1;
			PreferencesFactory.SetInt(kAdsViewCount, viewCount);
			// Storing now starts the interval before the next view can play.
			PreferencesFactory.SetString(kAdsViewTime, DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));
			GameManager.Instance.Player.Coins += rewardCoins;
			GameManager.Instance.Player.UpdatePlayerPrefs();
			PreferencesFactory.Save();
			var msg = GlobalLocalisation.FormatText("Ads.DailyCoins.Succeed", rewardCoins);
			SystemMessage.Show(msg, 3);
		}
		/// <summary>
		/// Backdating the last view time by one full interval lets the next view play at once; the
		/// reset date becomes the coming UTC midnight.
		/// </summary>
		void ResetPrizePrefs() {
			// 重置次数和时间刻度
			PreferencesFactory.SetString(kAdsViewTime,
				DateTime.UtcNow.AddSeconds(-intervalAdsViewSeconds).ToString(CultureInfo.InvariantCulture));
			PreferencesFactory.SetString(kNextPrizeDate, DateTime.UtcNow.Date.AddDays(1).ToString(CultureInfo.InvariantCulture));
			PreferencesFactory.SetInt(kAdsViewCount, 0);
			PreferencesFactory.Save(); // 记录到设备
		}
	}
}
