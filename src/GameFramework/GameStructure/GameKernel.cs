/*
 * A persistent singleton that applies stored graphics preferences and routes scene loading. Once
 * the GameManager reports it is initialised, Start applies the stored render pipeline and quality
 * level. From then on, every loaded scene gets them again through the sceneLoaded handler. Scene
 * loads pass through a static lock and then come either from an asset bundle or from the
 * SceneManager, with scene names turned into bundle names by a fixed text rule. The level helpers
 * use the same path, so level N loads the scene named Level-N.
 */
namespace GameFramework.GameStructure
{
    using GameObjects.Components;
    using Helper.AssetBundleManagement;
    using Levels;
    using System;
    using System.Collections;
    using System.Text.RegularExpressions;
    using UnityEngine;
    using UnityEngine.Rendering;
    using UnityEngine.Rendering.PostProcessing;
    using UnityEngine.SceneManagement;
    using GameFramework.Preferences;

    /// <summary>
    /// 渲染管线资源
    /// </summary>
    [Serializable]
    public class PipelineAsset
    {
        /// <summary>
        /// Applied when Name matches the stored preference. It is compared by reference against the
        /// active pipeline.
        /// </summary>
        public RenderPipelineAsset Asset;

        public string Name;
    }

    public class GameKernel : SingletonPersistant<GameKernel>
    {
        public const string kPreferencesRenderPipelineName = "kRenderRenderPipelineName";

        public const string kPreferencesQualityLevel = "kGraphicQualityLevel";

        /// <summary>
        /// A static flag, so only one LoadSceneAsync runs at a time across all callers. A call made
        /// while it is set finishes without loading anything and without reporting an error.
        /// </summary>
        private static bool isLoadSceneAsyncLocked;


        [SerializeField, Tooltip("资源服务器（AB包）的基础网址")]
        private string _assetsBaseUrl;
        /// <summary>
        /// 资源服务器（AB包）的基础网址
        /// </summary>
        public string AssetsBaseUrl
        {
            get { return _assetsBaseUrl; }
            set { _assetsBaseUrl = value; }
        }

        [SerializeField, Tooltip("是否启用AB包管理器")]
        private bool _assetBundleEnabled;
        /// <summary>
        /// 是否启用AB包管理器
        /// </summary>
        public bool AssetBundleEnabled
        {
            get { return _assetBundleEnabled; }
            set { _assetBundleEnabled = value; }
        }

        [SerializeField, Tooltip("系统可供切换的渲染管道列表")]
        private PipelineAsset[] _renderPipelineAssets = new PipelineAsset[]
        {
            new PipelineAsset() { Name = "Low" },
            new PipelineAsset() { Name = "Medium" },
            new PipelineAsset() { Name = "High" }
        };
        /// <summary>
        /// 系统可供切换的渲染管道列表
        /// </summary>
        public PipelineAsset[] RenderPipelineAssets
        {
            get { return _renderPipelineAssets; }
            set { _renderPipelineAssets = value; }
        }

        [SerializeField, Tooltip(
             "尝试以一个特定的帧率渲染游戏画面\n" +
             "默认为 -1，将根据硬件性能尽可能快的渲染\n" +
             "注意，此参数不能保证数据准确，请参阅相关文档\n" +
             "注意：此参数**大于等于30**时才会被设置\n" +
             "另外，这个参数在编辑器模式下将被忽略")]
        private int _targetFrameRate = -1;
        /// <summary>
        /// 尝试以一个特定的帧率渲染游戏画面
        /// </summary>
        public int TargetFrameRate
        {
            get { return _targetFrameRate; }
            set { _targetFrameRate = value; }
        }

        [SerializeField, Tooltip("更改画质时是否同时应用其他**耗费资源的**参数（涉及到抗锯齿的参数变化，请参考相关资料）")]
        private bool _applyExpensiveChanges;
        /// <summary>
        /// 更改画质时是否同时应用其他**耗费资源的**参数（涉及到抗锯齿的参数变化，请参考相关资料）
        /// </summary>
        public bool ApplyExpensiveChanges
        {
            get { return _applyExpensiveChanges; }
            set { _applyExpensiveChanges = value; }
        }

        public bool IsInitialised { get; protected set; }

        protected override void GameSetup()
        {
            // Values below 30, including the default -1, leave Application.targetFrameRate
            // untouched.
            if (TargetFrameRate >= 30)
            {
                Application.targetFrameRate = TargetFrameRate;
            }

            // Subscribed here and removed in GameDestroy, so the handler doesn't outlive this
            // object.
            SceneManager.sceneLoaded += SceneManagerSceneLoadedHandler;
            base.GameSetup();
        }

        protected override void GameDestroy()
        {
            SceneManager.sceneLoaded -= SceneManagerSceneLoadedHandler;
            base.GameDestroy();
        }

        /// <summary>
        /// Each scene loaded gets the stored graphics settings, so its post-processing volumes follow
        /// the chosen render pipeline.
        /// </summary>
        private void SceneManagerSceneLoadedHandler(Scene scene, LoadSceneMode mode)
        {
            if (IsInitialised)
            {
                UpdateGraphicSettings();
            }
        }

        private IEnumerator Start()
        {
            // Polled once a frame; graphics settings aren't applied until GameManager exists and
            // is initialised.
            while (!GameManager.IsActive || !GameManager.Instance.IsInitialised)
            {
                yield return new WaitForEndOfFrame();
            }

            Initialize();
        }

        private void Initialize()
        {
            UpdateGraphicSettings();

            // Set after the first update, so the sceneLoaded handler does nothing before then.
            IsInitialised = true;
        }

        public void UpdateGraphicSettings()
        {
            TryUpdateRenderPipelineAsset();
            TryUpdateGraphicQualityLevel();
        }

        public string GetRenderPipelineAssetName()
        {
            return PreferencesFactory.GetString(kPreferencesRenderPipelineName);
        }

        public void SetRenderPipelineAsset(string assetName)
        {
            PreferencesFactory.SetString(kPreferencesRenderPipelineName, assetName);

            TryUpdateRenderPipelineAsset();
        }


        /// <summary>
        /// Looks up the active pipeline asset in RenderPipelineAssets. On a match it stores that
        /// entry's name as the preference and returns it. Otherwise it returns null and stores
        /// nothing.
        /// </summary>
        public string TryGetSetDefaultSetRenderPipelineAsset()
        {
            var currentAsset = GraphicsSettings.renderPipelineAsset;
            string result = null;

            if (currentAsset != null)
            {
                foreach (var item in RenderPipelineAssets)
                {
                    if (item.Asset == currentAsset)
                    {
                        PreferencesFactory.SetString(kPreferencesRenderPipelineName, item.Name);

                        result = item.Name;
                        break;
                    }
                }
            }

            return result;
        }
        private void TryUpdateRenderPipelineAsset()
        {
            var assetName = GetRenderPipelineAssetName();
            RenderPipelineAsset asset = null;

            if (!string.IsNullOrEmpty(assetName))
            {
                foreach (var item in RenderPipelineAssets)
                {
                    if (item.Name == assetName)
                    {
                        asset = item.Asset;
                        break;
                    }
                }
            }

            // A stored name with no matching entry is replaced by the name of the active pipeline,
            // if that pipeline is listed, so the post-processing check below uses the real
            // pipeline. asset stays null, so the pipeline itself isn't changed.
            if (!string.IsNullOrEmpty(assetName) && asset == null)
            {
                assetName = TryGetSetDefaultSetRenderPipelineAsset();
            }

            if (asset != null && asset != GraphicsSettings.renderPipelineAsset)
            {
                GraphicsSettings.renderPipelineAsset = asset;
            }

            // Post-processing volumes and main-camera HDR are turned off only when the name is
            // exactly Low. A null or empty name leaves them enabled.
            var ppvs = FindObjectsOfType<PostProcessVolume>();

            for (int i = 0; i < ppvs.Length; i++)
            {
                PostProcessVolume volume = ppvs[i];
                volume.enabled = !"Low".Equals(assetName);

                if (Camera.main != null)
                {
                    Camera.main.allowHDR = volume.enabled;
                }
            }
        }

        public void SetGraphicQualityLevel(int level)
        {
            PreferencesFactory.SetInt(kPreferencesQualityLevel, level);

            TryUpdateGraphicQualityLevel();
        }
        private void TryUpdateGraphicQualityLevel()
        {
            // -1 is the default when nothing is stored, so no level is applied until one has been
            // set. Only values 0 to 5 are used.
            var storedLevel = PreferencesFactory.GetInt(kPreferencesQualityLevel, -1);

            if (storedLevel >= 0 && storedLevel <= 5)
            {
                if (storedLevel != QualitySettings.GetQualityLevel())
                {
                    QualitySettings.SetQualityLevel(storedLevel, ApplyExpensiveChanges);
                }
            }
        }

        public static IEnumerator LoadAssetAsync<T>(string bundle, string asset, Action<T> finishedEvent)
            where T : UnityEngine.Object
        {
            return AssetBundleManager.LoadAssetAsync(bundle, asset, finishedEvent);
        }

        public static IEnumerator LoadSceneAsync(string bundle, string sceneName, bool isAdditive = false)
        {
            if (isLoadSceneAsyncLocked)
            {
                yield break;
            }

            isLoadSceneAsyncLocked = true;

            // The bundle path is taken only when bundles are enabled, a bundle name is given and
            // the manager recognises it. Otherwise the scene is loaded by name from the build.
            if (GameKernel.Instance.AssetBundleEnabled 
                && !string.IsNullOrEmpty(bundle) 
                && AssetBundleManager.IsAssetBundle(bundle))
            {
                yield return AssetBundleManager.LoadSceneAsync(bundle, sceneName, isAdditive);
            }
            else
            {
                EnterScene(sceneName, isAdditive);
            }

            // On the bundle path the lock stays set until the bundle load coroutine finishes. On
            // the direct path it is cleared in the same step, because EnterScene doesn't yield.
            isLoadSceneAsyncLocked = false;
        }

        /// <summary>
        /// Starts the coroutine on the kernel instance, so Instance must exist before this is
        /// called.
        /// </summary>
        public static void LoadScene(string bundle, string sceneName, bool isAdditive = false)
        {
            Instance.StartCoroutine(LoadSceneAsync(bundle, sceneName, isAdditive));
        }

        public static IEnumerator UnloadSceneAsync(string sceneName)
        {
            yield return SceneManager.UnloadSceneAsync(GameManager.GetIdentifierScene(sceneName));
        }

        public static void UnloadScene(string sceneName)
        {
            Instance.StartCoroutine(UnloadSceneAsync(sceneName));
        }

        private static void EnterScene(string sceneName, bool isAdditive)
        {
            sceneName = GameManager.GetIdentifierScene(sceneName);

            if (isAdditive)
            {
                SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
            }
            else
            {
                // A single (non-additive) load goes through SceneTransition when one is active, so
                // the transition handles the scene change.
                if (SceneTransition.IsActive)
                {
                    SceneTransition.Instance.LoadScene(sceneName);
                }
                else
                {
                    SceneManager.LoadScene(sceneName);
                }
            }
        }

        /// <summary>
        /// Returns null when bundles are disabled, which makes LoadSceneAsync take the direct path.
        /// </summary>
        public static string GetNameOfSceneBundle(string sceneName)
        {
            if (!Instance.AssetBundleEnabled)
            {
                return null;
            }
            
            var scene = string.Format("scenes/{0}", GameManager.GetIdentifierScene(sceneName));
            var baseId = GameManager.GetIdentifierBase();

            if (!string.IsNullOrEmpty(baseId))
            {
                scene = string.Format("{0}/{1}", baseId, scene);
            }

            // Example: identifier MainMenu with no base id gives scenes/MainMenu, then
            // scenes/-Main-Menu, then scenes/Main-Menu after the /- rule, and finally
            // scenes/main-menu once lowercased. A run of capitals such as UI gets a single dash
            // before it.
            scene = Regex.Replace(scene, "([A-Z]+)", "-$1");
            scene = scene.Replace("--", "-");
            scene = scene.Replace("/-", "/");
            scene = scene.Replace("-/", "/");
            scene = scene.Replace(" ", string.Empty);
            // Removes dashes left at the very start, for example when the base id begins with a
            // capital.
            scene = Regex.Replace(scene, "^[- ]+", string.Empty);

            return scene.ToLower();
        }

        public static IEnumerator LoadSceneAsync(string sceneName, bool isAdditive = false)
        {
            return LoadSceneAsync(GetNameOfSceneBundle(sceneName), sceneName, isAdditive);
        }

        public static void LoadScene(string sceneName, bool isAdditive = false)
        {
            Instance.StartCoroutine(LoadSceneAsync(sceneName, isAdditive));
        }

        public static IEnumerator LoadLevelByNumberAsync(int levelNumber, bool isAdditive = false)
        {
            // Example: levelNumber 3 loads the scene named Level-3, with its bundle name derived
            // as above.
            return LoadSceneAsync(string.Format("Level-{0}", levelNumber), isAdditive);
        }

        public static void LoadLevelByNumber(int levelNumber, bool isAdditive = false)
        {
            Instance.StartCoroutine(LoadLevelByNumberAsync(levelNumber, isAdditive));
        }
    }
}
