/*
 * Drives the first scene. It waits for GameKernel to finish initialising, picks a display language
 * from the system language while a stored flag is unset, then runs the inherited asset-bundle
 * update and finally loads NextSceneName. Progress and errors come back through the callback given
 * to the base TryUpdate, and an error opens a Retry/Continue dialog instead of loading. The
 * WaitForConfirmUpdate override answers through isContinueUpdate after one or more
 * AssetBundleUpdator dialogs, which report back through ConfirmDialogCallback.
 */
using GameFramework.GameStructure;
using GameFramework.Helper.AssetBundleManagement;
using GameFramework.Localisation;
using GameFramework.GameObjects.Components;
using GameFramework.Preferences;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace GaldaRix.Scenes.Loading
{
    /// <summary>
    /// 游戏加载场景，需要在第一个场景上挂件该脚本
    /// </summary>
    public class LoadingScene : ABMgrUpdateMonoBehaviour
    {
        /// <summary>
        /// 显示进度的组件
        /// </summary>
        public Slider sliderProgress;

        /// <summary>
        /// 显示信息的组件
        /// </summary>
        public Text textMessage;

        /// <summary>
        /// 资源更新完成后加载的场景名称。
        /// </summary>
        [SerializeField]
        [Tooltip("资源更新完成后加载的场景名称。")]
        private string _nextSceneName = "Login";

        /// <summary>
        /// Written by ConfirmDialogCallback; WaitForConfirmUpdate polls isDialogClosed each frame
        /// and then reads dialogResult.
        /// </summary>
        private AssetBundleUpdator.DialogResult dialogResult;
        private bool isDialogClosed;

        /// <summary>
        /// Preference key whose stored true value marks the language as already chosen.
        /// </summary>
        private const string kSystemLanguageInitializer = "kSystemLanguageInitialized";

        /// <summary>
        /// 初始化游戏
        /// </summary>
        private void Awake()
        {
            // 显示进度
            if (sliderProgress != null)
            {
                sliderProgress.minValue = 0.0f;
                sliderProgress.maxValue = 1.0f;
                // Progress values from the update callback are written straight to value, and the
                // slider clamps them to this 0 to 1 range.
                sliderProgress.value = 0.0f;
            }
        }

        /// <summary>
        /// 延迟加载下一个场景
        /// </summary>
        /// <returns>The load scene.</returns>
        private IEnumerator Start()
        {
            // 如果全局对象没有初始化完毕，则等待
            while (!GameKernel.IsActive || !GameKernel.Instance.IsInitialised)
            {
                // Polls once per frame so TryUpdate does not read GameKernel.Instance before it is
                // initialised.
                yield return new WaitForEndOfFrame();
            }
            // 东方使用英文会导致东方文字的段落出现大间隙
            SetupLocalisation();
            // 尝试更新
            StartCoroutine(TryUpdate());
        }

        /// <summary>
        /// 设置语言本地化，通过显示的语言自动判断时什么语言，默认替换部分繁体字
        /// </summary>
        private void SetupLocalisation()
        {
            // 如果已经配置系统语言了，则不进行任何处理
            if (PreferencesFactory.GetBool(kSystemLanguageInitializer, false))
            {
                return;
            }
            // The flag is stored before the language is chosen, so this block runs at most once.
            PreferencesFactory.SetBool(kSystemLanguageInitializer, true);

            GlobalLocalisation.Load();

            switch (Application.systemLanguage)
            {
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                    GlobalLocalisation.Language = "Chinese";
                    break;
                case SystemLanguage.ChineseTraditional:
                    // Traditional Chinese falls back to Chinese when no ChineseTraditional
                    // localisation is available.
                    if (GlobalLocalisation.CanUseLanguage("ChineseTraditional"))
                    {
                        GlobalLocalisation.Language = "ChineseTraditional";
                    }
                    else
                    {
                        GlobalLocalisation.Language = "Chinese";
                    }
                    break;
                default:
                    // Any other language uses the enum name; for example, SystemLanguage.Japanese
                    // becomes Japanese.
                    GlobalLocalisation.Language = Application.systemLanguage.ToString();
                    break;
            }
        }

        /// <summary>
        /// 开始连接到服务器
        /// </summary>
        IEnumerator TryUpdate()
        {
            string interruptError = null;
            // Calls the inherited overload with the base URL. The lambda moves the slider and, on
            // any error, opens the error dialog and records the error so the code below skips the
            // normal scene load.
            yield return TryUpdate(GameKernel.Instance.AssetsBaseUrl, delegate (float progress, string error)
            {
                if (sliderProgress != null)
                {
                    sliderProgress.value = progress;
                }
                if (!string.IsNullOrEmpty(error))
                {
                    HandleProcessError(error);
                    interruptError = error;
                }
            });

            // 资源更新完毕
            if (string.IsNullOrEmpty(interruptError))
            {
                ShowMessage("ABMgr.Ready");
                // A two-second pause leaves the ready message on screen before the asynchronous
                // load.
                yield return new WaitForSeconds(2.0f);
                yield return GameKernel.LoadSceneAsync(NextSceneName);
            }
        }

        /// <summary>
        /// 处理加载资源包出错事件
        /// </summary>
        /// <param name="error">错误信息</param>
        private void HandleProcessError(string error)
        {
            // Clears the status line while the error dialog is up.
            ShowMessage(string.Empty);
            AssetBundleUpdator.Instance.Show(GlobalLocalisation.GetText("ABMgr.ProcessError"), AssetBundleUpdator.ButtonType.RetryContinue, delegate (AssetBundleUpdator.DialogResult result)
            {
                if (result == AssetBundleUpdator.DialogResult.Retry)
                {
                    // Retry starts a fresh update coroutine; Continue, or any other result, moves
                    // on to the next scene without finishing the update.
                    StartCoroutine(TryUpdate());
                }
                else
                {
                    GameKernel.LoadScene(NextSceneName);
                }
            });
        }

        /// <summary>
        /// 显示提示信息
        /// </summary>
        /// <param name="message">提示信息</param>
        protected override void ShowMessage(string message)
        {
            if (textMessage == null)
            {
                return;
            }
            // Non-empty messages are localisation keys and are replaced by their text; an empty
            // string clears the label without a lookup.
            if (!string.IsNullOrEmpty(message))
            {
                message = GlobalLocalisation.GetText(message);
            }
            textMessage.text = message;
        }

        /// <summary>
        /// 等待确认更新对话框，如果有对话框需要显示，则先停止更新进度
        /// </summary>
        /// <returns>The update.</returns>
        /// <param name="updateSize">Update size.</param>
        protected override IEnumerator WaitForConfirmUpdate(long updateSize)
        {
            // 重置对话框关闭标记
            isDialogClosed = false;

            // 无网络时提示重试或退出
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                AssetBundleUpdator.Instance.Show(GlobalLocalisation.GetText("ABMgr.NoNetwork"), AssetBundleUpdator.ButtonType.RetryCancel, ConfirmDialogCallback);
                // The coroutine waits here frame by frame until ConfirmDialogCallback sets the
                // flag.
                while (!isDialogClosed)
                {
                    yield return new WaitForEndOfFrame();
                }
                if (dialogResult == AssetBundleUpdator.DialogResult.Retry)
                {
                    // Retry restarts this whole check and re-reads reachability; each retry nests
                    // one more call.
                    yield return WaitForConfirmUpdate(updateSize);
                    yield break;
                }
                else
                {
                    // With no network, Cancel turns the update down.
                    isContinueUpdate = false;
                    yield break;
                }
            }
            // Reachable but not over a local network, e.g. on mobile data, the player is warned.
            // Retry repeats the check, while Cancel falls through to the normal size confirmation
            // below.
            if (Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                AssetBundleUpdator.Instance.Show(GlobalLocalisation.GetText("ABMgr.NonWifi"), AssetBundleUpdator.ButtonType.RetryCancel, ConfirmDialogCallback);
                while (!isDialogClosed)
                {
                    yield return new WaitForEndOfFrame();
                }
                if (dialogResult == AssetBundleUpdator.DialogResult.Retry)
                {
                    yield return WaitForConfirmUpdate(updateSize);
                    yield break;
                }
            }
            // 显示对话框
            isDialogClosed = false;
            // updateSize fills the ConfirmUpdate text, and only an OK answer sets isContinueUpdate
            // to true.
            AssetBundleUpdator.Instance.Show(GlobalLocalisation.FormatText("ABMgr.ConfirmUpdate", updateSize), AssetBundleUpdator.ButtonType.OkCancel, ConfirmDialogCallback);
            while (!isDialogClosed)
            {
                yield return new WaitForEndOfFrame();
            }
            // 记录是否继续下载
            isContinueUpdate = dialogResult == AssetBundleUpdator.DialogResult.OK;
        }

        /// <summary>
        /// 更新确认对话框回调
        /// </summary>
        /// <param name="result">结果</param>
        private void ConfirmDialogCallback(AssetBundleUpdator.DialogResult result)
        {
            dialogResult = result;
            isDialogClosed = true;
        }

        /// <summary>
        /// 资源更新完成后加载的场景名称。
        /// </summary>

        public string NextSceneName
        {
            get
            {
                return _nextSceneName;
            }
            set
            {
                _nextSceneName = value;
            }
        }
    }
}
