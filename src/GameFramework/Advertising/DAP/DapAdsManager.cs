/*
 * Loads a notification ad when play begins, and on request loads and shows an interstitial or a
 * rewarded video ad whose placement id is picked at random from the configured arrays. Each Show
 * call disposes the previous ad of the same kind, creates a new one, wires the ad SDK callbacks to
 * the caller's optional actions, and only then calls LoadAd. The ad is shown from inside its own
 * receive or playable callback, so the caller's loaded, failed and completed actions run later on
 * the SDK's timing, never during the Show call itself. GameDestroy disposes whichever ad objects
 * are still held.
 */
using UnityEngine;
using DAP;
using GameFramework.GameObjects.Components;
using System;

//使用前要弄清楚广告的展示概率
namespace GameFramework.Advertising.DAP
{
    /// <summary>
    /// GameSetup and GameDestroy override hooks of the Singleton base class, and each calls the
    /// base version.
    /// </summary>
    public class DapAdsManager : Singleton<DapAdsManager>
    {
        [Header("Notification Pid")]
        [SerializeField]
        private int m_NotificationPid = 159922;

        [Header("Exit Pid")]
        [SerializeField]
        private int m_ExitPid = 159920;

        [Header("Relive")]
        [SerializeField]
        private int[] m_InterstitialAdPids = { 159924, 159919, 159920, 159921 };

        [Header("Rewards")]
        [SerializeField]
        private int[] m_VideoAdPids = { 159922, 159923 };

        [Header("Other")]
        [SerializeField]
        private int[] m_NativeAdPids = { 159919, 159920, 159921 };

        /// <summary>
        /// Holds the most recent interstitial so that the next ShowInterstitialAds call and
        /// GameDestroy can dispose it.
        /// </summary>
        private InterstitialAd m_InterstitialAd;
        private VideoAd m_VideoAd;
        /// <summary>
        /// Stops PlayAdVideo from running more than once for the same loaded video; ShowVideoAds
        /// sets it back to false for each new ad.
        /// </summary>
        private bool m_VideoPlaying;

        protected override void GameSetup()
        {
            base.GameSetup();

            //场景切换时不释放物体
            DontDestroyOnLoad(gameObject);
            // Writes one log line made from the notification pid, then the lengths of the
            // interstitial and native arrays when they are set, then the exit pid, with no
            // separators between them.
            string testMsg = "" + m_NotificationPid;
            if(m_InterstitialAdPids != null)
            {
                testMsg += m_InterstitialAdPids.Length;
            }

            if (m_NativeAdPids != null)
            {
                testMsg += m_NativeAdPids.Length;
            }

            testMsg += m_ExitPid;
            Debug.Log(testMsg);
        }

        protected override void GameDestroy()
        {
            // 广告销毁
            if (m_InterstitialAd != null)
            {
                // Only ads that were created are disposed, so shutting down before any Show call
                // skips both calls.
                m_InterstitialAd.Dispose();
            }

            if (m_VideoAd != null)
            {
                m_VideoAd.Dispose();
            }

            base.GameDestroy();
        }

        private void Start()
        {
            // The callback only logs the two flags it receives and never reaches any caller.
            NotificationAd.Load(m_NotificationPid);
            NotificationAd.Callback = (isSuccessfulView, isCallToActionClicked) =>
            {
                //  (isSuccessfulView) 推送消息是否展示过
                //  (isCallToActionClicked) 用户是否点击推送

                Debug.Log("isSuccessfulView : " + isSuccessfulView + ", isCallToActionClicked : " + isCallToActionClicked);
            };
        }

        public void ShowInterstitialAds(Action onAdLoaded = null, Action onAdFailedToLoad = null, Action onAdSkipped = null, Action onAdCompleted = null)
        {
            //释放上一个广告资源
            if (m_InterstitialAd != null)
            {
                m_InterstitialAd.Dispose();
            }

            //根据配置的广告列表,获取一个随机的广告ID
            int index = UnityEngine.Random.Range(0, m_InterstitialAdPids.Length);
            var pid = m_InterstitialAdPids[index];
            Debug.LogFormat("ShowReliveAds InterstitialAdPid={0}", pid);
            // The callbacks below capture pid, but they read the m_InterstitialAd field when they
            // run, so they act on whichever ad is current at that moment.
            m_InterstitialAd = new InterstitialAd(pid);

            m_InterstitialAd.InterstitialAdReceive = () =>
            {
                Debug.LogFormat("ShowReliveAds InterstitialAdReceive={0}", pid);
                // The ad is shown as soon as it is received, so callers never make a separate show
                // call.
                m_InterstitialAd.ShowAd();
            };

            m_InterstitialAd.InterstitialAdPresent = () =>
            {
                // onAdLoaded is raised when the ad is actually on screen, not when it finishes
                // loading.
                Debug.LogFormat("ShowReliveAds InterstitialAdPresent={0}", pid);

                //广告加载成功
                if (onAdLoaded != null)
                    onAdLoaded();
            };

            m_InterstitialAd.InterstitialAdClicked = () =>
            {
                Debug.LogFormat("ShowReliveAds InterstitialAdClicked={0}", pid);
            };

            m_InterstitialAd.InterstitialAdDismissed = () =>
            {
                // Closing the ad is the only path to onAdCompleted; a click is only logged.
                Debug.LogFormat("ShowReliveAds InterstitialAdDismissed={0}", pid);

                //广告加载完成
                if (onAdCompleted != null)
                    onAdCompleted();
            };

            m_InterstitialAd.InterstitialAdError = (errorCode) =>
            {
                // Any error code leads to onAdFailedToLoad, and the code itself is only logged.
                Debug.LogFormat("ShowReliveAds InterstitialAdError={0}, code={1}", pid, errorCode);

                // 00003 - 无广告
                // 10020 - 广告加载超时
                // -1 - 未知错误

                //广告加载失败
                if (onAdFailedToLoad != null)
                    onAdFailedToLoad();
            };

            Debug.LogFormat("ShowReliveAds LoadAd={0}", pid);
            // LoadAd comes last so that every callback is assigned before any of them can fire.
            m_InterstitialAd.LoadAd();
        }

        public void ShowVideoAds(Action onAdLoaded = null, Action onAdFailedToLoad = null, Action onAdSkipped = null, Action onAdCompleted = null)
        {
            //释放上一个广告资源
            if (m_VideoAd != null)
            {
                m_VideoAd.Dispose();
            }

            //根据配置的广告列表,获取一个随机的广告ID
            int index = UnityEngine.Random.Range(0, m_VideoAdPids.Length);
            var pid = m_VideoAdPids[index];
            Debug.LogFormat("ShowRewardsAds VideoAdPid={0}", pid);
            m_VideoAd = new VideoAd(pid);
            // The flag is reset before the new callbacks are attached, so the first
            // VideoAdPlayable of this ad can start playback.
            m_VideoPlaying = false;

            m_VideoAd.VideoAdEnd = (isSuccessfulView, isCallToActionClicked) =>
            {
                //  (isSuccessfulView) 视频是否展示结束
                //  (isCallToActionClicked) 用户是否点击视频结束CallToAction [暂无需求]

                Debug.Log("isSuccessfulView : " + isSuccessfulView + ", isCallToActionClicked : " + isCallToActionClicked);

                // The video ad is disposed as soon as it ends, before onAdCompleted runs.
                // isSuccessfulView is only logged, so completion is reported either way.
                m_VideoAd.Dispose();

                //广告加载完成
                if (onAdCompleted != null)
                    onAdCompleted();
            };

            // Every error code reaches onAdFailedToLoad, and only the log line shows which one it
            // was.
            m_VideoAd.VideoAdError = (errorCode) =>
            {
                //00000 - 错误，一般是网络错误，初始化视频组件checktime没有及时被调用
                //00001 - 错误，保留错误码，未使用
                //00002 - 错误，没有调用DAPVideoAd的load
                //00003 - 错误，没有找到广告，视频广告没有填充
                //00004 - 错误，视频URL获取错误
                //10002 - 错误，找到DAPVideoContainer节点失败，DAPVideoContainer是视频播放器，由插件自动添加在topOnObjectName指定的节点上
                //10003 - 错误，没有找到图片EventTrigger节点，视频播放节点存在但是图片播放节点找不到，给视频截图使用
                //10004 - 错误，没有找到图片EventTrigger节点bubbleView组件，视频播放节点存在但是图片播放节点找不到，给视频截图使用
                //10005 - 错误，视频图片信息查找不到
                //10008 - 错误，没有找到发生交互的MainCamera，一般不存在，或者没有激活
                //10009 - 错误，初始化视频播放器超时
                //10010 - 错误，视频缓存下载超时，没有下载成功
                //10011 - 错误，视频缓存下载失败
                //10012 - 错误，视频缓存播放超时，缓存播放失败
                //10013 - 错误，视频缓存播放错误，CB状态为-1
                //10014 - 错误，视频播放偶然性的单次播放结试时，视频播放状态未更新，导致显示未跳过可关闭而卡死，开发时单词播放完成未关闭，开始播放下一个时重试该错误
                //10007 - 错误，没有操作视频播放按钮，系统的playableCallback被调用，并非视频播放错误是插件内部使用提示信息，该信息返回时视频已经播放结束，开发可以忽略该错误

                Debug.Log("errorCode : " + errorCode);

                //广告加载失败
                if (onAdFailedToLoad != null)
                    onAdFailedToLoad();
            };

            m_VideoAd.VideoAdPlayable = () =>
            {
                Debug.Log("VideoAdPlayable");

                // 插件有BUG,VideoAdPlayable当成VideoAdReceive使用
                if (m_VideoPlaying == false)
                {
                    m_VideoAd.PlayAdVideo();
                    // The flag is set right after the play call, so any later VideoAdPlayable for
                    // this ad does nothing.
                    m_VideoPlaying = true;
                }
            };

            m_VideoAd.VideoAdStart = () =>
            {
                // onAdLoaded is raised when playback starts, after the PlayAdVideo call above.
                Debug.Log("VideoAdStart");

                //广告加载成功
                if (onAdLoaded != null)
                    onAdLoaded();
            };

            Debug.LogFormat("ShowRewardsAds LoadAd={0}", pid);
            // As with the interstitial, loading starts only after all four callbacks are set.
            m_VideoAd.LoadAd();
        }
    }
}
