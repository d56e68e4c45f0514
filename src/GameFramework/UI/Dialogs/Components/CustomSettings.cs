/*
 * Adds graphics quality and render pipeline choices, made through child toggles, to the settings
 * dialog. GameSetup collects the QualityLevelToggleItem and RendersToggleItem children and hides
 * the sections switched off by ShowGraphicSettings and ShowRenderSettings before the base setup.
 * Show ticks the toggles that match the current pipeline asset name and quality level, then opens.
 * DoneCallback applies the first ticked entry of each kind through GameKernel, and only when the
 * dialog closed with OK. Show and DoneCallback skip the toggles while GameSetup has not yet filled
 * the arrays.
 */
namespace GameFramework.UI.Dialogs.Components
{
    using GameFramework.GameObjects;
    using GameFramework.GameStructure;
    using UnityEngine;

    /// <summary>
    /// 游戏设置界面
    /// </summary>
    public class CustomSettings : Settings
    {
        /// <summary>
        /// 对可用图形品质控制界面
        /// </summary>
        private QualityLevelToggleItem[] QualityLevelToggleItems;

        /// <summary>
        /// 对可用渲染管线控制界面
        /// </summary>
        private RendersToggleItem[] RendersToggleItems;

        /// <summary>
        /// 是否显示图像设置
        /// </summary>
        public bool ShowGraphicSettings = true;

        /// <summary>
        /// 是否显示渲染设置
        /// </summary>
        public bool ShowRenderSettings = true;

        /// <summary>
        /// 游戏设置界面作为子窗口进行了初始化后（GameSetup）发生
        /// </summary>
        protected override void GameSetup()
        {
            // The true argument includes inactive children, so toggles inside sections that are
            // hidden below are still found.
            QualityLevelToggleItems = GetComponentsInChildren<QualityLevelToggleItem>(true);
            RendersToggleItems = GetComponentsInChildren<RendersToggleItem>(true);

            // Each named child must exist, since SetActive is called on the lookup result without
            // a null check.
            if (!ShowGraphicSettings && !ShowRenderSettings)
            {
                // 不显示全部设置，那么就不用显示 Graphci 按钮

                GameObject obj = GameObjectHelper.GetChildNamedGameObject(DialogInstance.gameObject, "GraphicButton", true);
                obj.SetActive(false);
            }
            else
            {
                if (!ShowGraphicSettings)
                {
                    // 不显示图形质量设置
                    GameObject obj = GameObjectHelper.GetChildNamedGameObject(DialogInstance.gameObject, "GraphicQualitySettings", true);
                    obj.SetActive(false);

                    obj = GameObjectHelper.GetChildNamedGameObject(DialogInstance.gameObject, "QualityArea", true);
                    obj.SetActive(false);
                }

                if (!ShowRenderSettings)
                {
                    // 不显示渲染设置
                    GameObject obj = GameObjectHelper.GetChildNamedGameObject(DialogInstance.gameObject, "RenderSettings", true);
                    obj.SetActive(false);

                    obj = GameObjectHelper.GetChildNamedGameObject(DialogInstance.gameObject, "RenderArea", true);
                    obj.SetActive(false);
                }
            }

            base.GameSetup();
        }

        /// <summary>
        /// 打开设置界面
        /// </summary>
        public override void Show()
        {
            string pipelineName = GameKernel.Instance.GetRenderPipelineAssetName();

            // An empty pipeline name leaves the render toggles as they were.
            if (!string.IsNullOrEmpty(pipelineName) && RendersToggleItems != null)
            {
                foreach (var item in RendersToggleItems)
                {
                    item.SetToggleOn(pipelineName);
                }
            }

            // Each quality toggle is ticked only if its TargetLevel equals this index; for
            // example, level 2 ticks only items with TargetLevel 2, and it ticks none if no item
            // matches.
            int level = QualitySettings.GetQualityLevel();

            if (QualityLevelToggleItems != null)
            {
                foreach (var item in QualityLevelToggleItems)
                {
                    item.SetToggleOn(level);
                }
            }

            base.Show();
        }

        /// <summary>
        /// 关闭设置界面
        /// </summary>
        /// <param name="dialogInstance">对话实例</param>
        public override void DoneCallback(DialogInstance dialogInstance)
        {
            base.DoneCallback(dialogInstance);

            // Any result other than OK discards the toggle changes; Show rebuilds them from the
            // live settings the next time the dialog opens.
            if (DialogInstance.DialogResult != DialogResult.OK)
            {
                return;
            }

            //应用图形渲染管线设置
            if (RendersToggleItems != null)
            {
                foreach (var item in RendersToggleItems)
                {
                    // Only the first ticked item is applied, and the break ignores any later
                    // ticked ones.
                    if (item.IsToggleOn)
                    {
                        GameKernel.Instance.SetRenderPipelineAsset(item.TargetAssteName);
                        break;
                    }
                }
            }

            //应用图形能力设置
            if (QualityLevelToggleItems != null)
            {
                foreach (var item in QualityLevelToggleItems)
                {
                    // Same rule as for the pipeline: the first ticked quality item wins.
                    if (item.IsToggleOn)
                    {
                        GameKernel.Instance.SetGraphicQualityLevel(item.TargetLevel);
                        break;
                    }
                }
            }
        }
    }
}
