/*
 * Loads a scene through GameKernel when the attached button is clicked, taking it from an asset
 * bundle when SceneAssetBundleName is set and by plain scene name otherwise.
 */
namespace GameFramework.UI.Buttons.Components
{
    using GameFramework.GameStructure;
    using GameFramework.UI.Buttons.Components.AbstractClasses;
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Button))]
    [AddComponentMenu("Game Framework/UI/Buttons/OnButtonClickLoadAssetBundleScene")]
    public class OnButtonClickLoadAssetBundleScene : OnButtonClick
    {
        [Tooltip("按钮被点击时，载入的场景名资源包名称")]
        public string SceneAssetBundleName;

        [Tooltip("按钮被点击时，载入的场景名称")]
        public string SceneName;

        public override void OnClick()
        {
            // Restores normal time first, so leaving a paused screen (timeScale 0) does not start
            // the next scene frozen.
            Time.timeScale = 1.0f;

            // A null or empty bundle name selects the name-only load.
            if (!string.IsNullOrEmpty(SceneAssetBundleName))
            {
                GameKernel.LoadScene(SceneAssetBundleName, SceneName, false);
            }
            else
            {
                GameKernel.LoadScene(SceneName, false);
            }
        }
    }
}
