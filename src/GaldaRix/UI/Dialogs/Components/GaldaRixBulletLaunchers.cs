/*
 * Runs the launcher picker as a singleton panel that slides in from the right edge of the screen.
 * GameSetup finds the dialog canvas, the Background and Panel rects and the template row, hides
 * them, and records the panel width as the slide distance. Show rebuilds one row per configured
 * launcher and puts the panel just off-screen; Update then eases it in over _durationShow. Cancel
 * and Done start the slide-out, which ends by deactivating the canvas. The _isShowing, _isHidding
 * and _isShowned flags act as a small state machine, and GameSetup must run before Show, which
 * relies on the cached fields.
 */
using UnityEngine;
using GameFramework.GameObjects;
using GameFramework.GameObjects.Components;
using GaldaRix.GameStructure.Game.ObjectModel;
using GaldaRix.UI.Dialogs.Components.BulletLaunchers;

namespace GaldaRix.UI.Dialogs.Components
{
    /// <summary>
    /// 弹射物选择UI
    /// </summary>
    public class GaldaRixBulletLaunchers : Singleton<GaldaRixBulletLaunchers>
    {
        /// <remarks>
        /// 显示时持续时间
        /// </remarks>
        private const float _durationShow = 0.25f;

        /// <remarks>
        /// 隐藏时持续时间
        /// </remarks>
        private const float _durationHide = 0.25f;

        /// <remarks>
        /// 显示容器
        /// </remarks>
        private RectTransform _panel;

        /// <remarks>
        /// 背景
        /// </remarks>
        private RectTransform _background;

        /// <remarks>
        /// 对象
        /// </remarks>
        private GameObject _dialog;


        /// <remarks>
        /// 正在显示
        /// </remarks>
        private bool _isShowing;       

        /// <remarks>
        /// 正在隐藏
        /// </remarks>
        private bool _isHidding;

        /// <remarks>
        /// 显示已完成
        /// </remarks>
        private bool _isShowned;

        /// <remarks>
        /// 对话框向右偏移距离
        /// </remarks>
        private float _offsetX;

        /// <remarks>
        /// 计时器
        /// </remarks>
        private float _timer;

        /// <summary>
        /// Template row: the first BulletLaunchersItem under the dialog. It stays inactive and is
        /// cloned for each launcher.
        /// </summary>
        private BulletLaunchersItem _launcherItem;

        /// <summary>
        /// 游戏开始时调用,获得已经定义好的对话框相关UI组件
        /// </summary>
        protected override void GameSetup()
        {
            base.GameSetup();

            // 隐藏对话框
            var canvas = GetComponentInChildren<Canvas>(true);
            // The canvas object starts inactive so the dialog is hidden, while the Canvas
            // component is enabled so it renders once Show activates the object.
            canvas.gameObject.SetActive(false);
            _dialog = canvas.gameObject;
            canvas.enabled = true;

            if (_background == null)
            {
                _background = GameObjectHelper.GetChildComponentOnNamedGameObject<RectTransform>(_dialog, "Background", true);
            }

            if (_panel == null)
            {
                _panel = GameObjectHelper.GetChildComponentOnNamedGameObject<RectTransform>(_dialog, "Panel", true);
            }
            // Using the panel width as the offset places the panel just past the right edge. For
            // example, a width of 400 gives an inset of -400.
            _offsetX = _panel.rect.width;

            _launcherItem = _dialog.GetComponentInChildren<BulletLaunchersItem>(true);
            _launcherItem.gameObject.SetActive(false);
        }

        /// <summary>
        /// Rows are rebuilt from the settings on every Show, so unlock and equip changes appear the
        /// next time the panel opens.
        /// </summary>
        private void InitLaunchers()
        {
            var content = _launcherItem.transform.parent;

            // 初始化界面,先移除模板外的所有组件
            for (int i = content.childCount - 1; i > 0; --i)
            {
                Destroy(content.GetChild(i).gameObject);
            }

            // 根据投射物数量,创建子对象
            foreach(var item in GaldaRixSettings.Instance.LauncherItems)
            {
                // Settings entries without a Launcher get no row.
                if (item.Launcher != null)
                {
                    var go = Instantiate(_launcherItem.gameObject, content);
                    var component = go.GetComponent<BulletLaunchersItem>();
                    component.Initialize(item);
                    // The clone copies the template's inactive state, so it is activated only
                    // after Initialize has filled it in.
                    go.SetActive(true);
                }
            }


        }
        public void Show()
        {
            InitLaunchers();
            // The panel starts fully off-screen: inset -_offsetX from the right edge, with width
            // _offsetX.
            _panel.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, -_offsetX, _offsetX);
            _dialog.SetActive(true);
            // All flags and the timer are reset, so Show can take over even while a hide is still
            // animating.
            _isHidding = false;
            _isShowned = false;
            _isShowing = true;
            _timer = 0;
        }

        /// <summary>
        /// Starts the slide-out at timer 0; Update moves the panel and Close runs when it finishes.
        /// </summary>
        private void Hide()
        {
            _isShowing = false;
            _isShowned = false;
            _isHidding = true;
            _timer = 0;
        }

        private void Close()
        {
            _dialog.SetActive(false);
        }

        /// <summary>
        /// Cancel and Done behave the same; both only start the slide-out.
        /// </summary>
        public void Cancel()
        {
            Hide();
        }

        public void Done()
        {
            Hide();
        }

        /// <summary>
        /// 缓入效果
        /// </summary>
        /// <returns></returns>
        /// <param name="start">开始</param>
        /// <param name="end">结束</param>
        /// <param name="value">时间</param>
        private static float EaseInExpo(float start, float end, float value)
        {
            // The curve is weighted toward the end. With start 1 and end 0, value 0.5 gives 1 -
            // 2^-5 = 0.96875, and value 1 gives exactly 0.
            end -= start;
            return end * Mathf.Pow(2f, 10f * (value - 1f)) + start;
        }


        private void Update()
        {
            if (_isShowing)
            {
                _timer += Time.deltaTime;
                // Progress is clamped to 0..1. For example, a timer of 0.125 s over 0.25 s gives
                // 0.5.
                var offsetFactor = Mathf.Clamp01(_timer / _durationShow);
                // The offset falls from about 1 to 0, so the inset moves from about -_offsetX to 0
                // and the panel slides into view.
                var offsetValue = EaseInExpo(1.0f, 0.0f, offsetFactor);
                _panel.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, -_offsetX * offsetValue, _offsetX);
                // Once the timer reaches the duration, the clamped factor is exactly 1, so this
                // test ends the animation.
                if (Mathf.Approximately(offsetFactor, 1.0f))
                {
                    _isShowing = false;
                    _isShowned = true;
                    _timer = 0;
                }
            }
            else
            if (_isHidding)
            {
                _timer += Time.deltaTime;
                var offsetFactor = Mathf.Clamp01(_timer / _durationHide);
                // The curve is reversed (0 to 1), which pushes the panel back off the right edge.
                var offsetValue = EaseInExpo(0.0f, 1.0f, offsetFactor);
                _panel.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, -_offsetX * offsetValue, _offsetX);
                if (Mathf.Approximately(offsetFactor, 1.0f))
                {
                    _isHidding = false;
                    _isShowned = false;
                    _timer = 0;

                    // The canvas is deactivated only after the slide-out is complete.
                    Close();
                }
            }
            else
            if (_isShowned)
            {
                if (Input.GetMouseButtonUp(0))
                {
                    // A mouse release left of the panel closes it. For example, with a background
                    // width of 1920 and a panel of 400, a release at x below 1520 hides the panel.
                    if ((_background.rect.width - _offsetX) > Input.mousePosition.x) {
                        Hide();
                    }
                }
            }
        }
    }
}
