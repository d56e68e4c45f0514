/*
 * A singleton modal dialog used during asset-bundle updates. GameSetup finds the Dialog child, its
 * TextMessage text and its Cancel, OK, Continue and Retry buttons by name, then hides the dialog.
 * Show sets the text, shows the two buttons matching the ButtonType, keeps the callback and
 * displays the dialog. Each Done method hides the dialog and passes its fixed DialogResult to that
 * callback, and missing objects are null-checked so only their own part is skipped.
 */
using GameFramework.GameObjects;
using GameFramework.GameObjects.Components;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GaldaRix.Scenes.Loading
{
    /// <summary>
    /// 用于处理 AB 资源更新中的用户互动
    /// </summary>

    public class AssetBundleUpdator : Singleton<AssetBundleUpdator>
    {
        /// <summary>
        /// 对话框类型
        /// </summary>

        public enum ButtonType
        {
            /// <summary>
            /// 确认 | 取消
            /// </summary>
            OkCancel,

            /// <summary>
            /// 重试 | 继续
            /// </summary>
            RetryContinue,

            /// <summary>
            /// 重试 | 取消
            /// </summary>
            RetryCancel,
        }

        /// <summary>
        /// 对话框响应类型
        /// </summary>

        public enum DialogResult
        {
            /// <summary>
            /// 没有响应
            /// </summary>
            None,

            /// <summary>
            /// 取消
            /// </summary>
            Cancel,

            /// <summary>
            /// 确定
            /// </summary>
            OK,

            /// <summary>
            /// 继续
            /// </summary>
            Continue,

            /// <summary>
            /// 重试
            /// </summary>
            Retry,
        }

        /// <summary>
        /// All of these stay null if GameSetup returns early because Dialog is missing; Show then
        /// only stores the callback.
        /// </summary>
        private GameObject dialog;
        private Text textMessage;
        private Button buttonCancel;
        private Button buttonOK;
        private Button buttonContinue;
        private Button buttonRetry;
        /// <summary>
        /// Only one callback is held; a later Show replaces it, so a result goes to whichever
        /// caller showed the dialog last.
        /// </summary>
        private Action<DialogResult> callbackMethod;

        #region 私有方法
        /// <summary>
        /// 设置游戏对象
        /// </summary>
        protected override void GameSetup()
        {
            // 查找物体层级
            dialog = gameObject.GetChildNamedGameObject("Dialog", true);
            if (dialog == null)
            {
                Debug.LogError("The Dialog child GameObject was not found.");
                return;
            }

            // 查找组件
            textMessage = dialog.GetChildComponentOnNamedGameObject<Text>("TextMessage", true);
            buttonCancel = dialog.GetChildComponentOnNamedGameObject<Button>("Cancel", true);
            buttonOK = dialog.GetChildComponentOnNamedGameObject<Button>("OK", true);
            buttonContinue = dialog.GetChildComponentOnNamedGameObject<Button>("Continue", true);
            buttonRetry = dialog.GetChildComponentOnNamedGameObject<Button>("Retry", true);

            // 默认隐藏
            if (dialog.activeSelf)
            {
                // The dialog starts hidden and appears only through Show.
                dialog.SetActive(false);
            }
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 显示造作界面
        /// </summary>
        /// <param name="message">主题信息</param>
        /// <param name="buttons">按钮类型</param>
        /// <param name="callback">回调方法</param>
        public void Show(string message, ButtonType buttons, Action<DialogResult> callback)
        {
            if (textMessage != null)
            {
                textMessage.text = message;
            }
            // OkCancel shows Cancel and OK, RetryContinue shows Retry and Continue, and
            // RetryCancel shows Retry and Cancel. Every other button is hidden, so none lingers
            // from an earlier Show.
            switch (buttons)
            {
                case ButtonType.OkCancel:
                    {
                        if (buttonCancel != null)
                        {
                            buttonCancel.gameObject.SetActive(true);
                        }
                        if (buttonOK != null)
                        {
                            buttonOK.gameObject.SetActive(true);
                        }
                        if (buttonContinue != null)
                        {
                            buttonContinue.gameObject.SetActive(false);
                        }
                        if (buttonRetry != null)
                        {
                            buttonRetry.gameObject.SetActive(false);
                        }
                    }
                    break;
                case ButtonType.RetryContinue:
                    {
                        if (buttonCancel != null)
                        {
                            buttonCancel.gameObject.SetActive(false);
                        }
                        if (buttonOK != null)
                        {
                            buttonOK.gameObject.SetActive(false);
                        }
                        if (buttonContinue != null)
                        {
                            buttonContinue.gameObject.SetActive(true);
                        }
                        if (buttonRetry != null)
                        {
                            buttonRetry.gameObject.SetActive(true);
                        }
                    }
                    break;
                case ButtonType.RetryCancel:
                    {
                        if (buttonCancel != null)
                        {
                            buttonCancel.gameObject.SetActive(true);
                        }
                        if (buttonOK != null)
                        {
                            buttonOK.gameObject.SetActive(false);
                        }
                        if (buttonContinue != null)
                        {
                            buttonContinue.gameObject.SetActive(false);
                        }
                        if (buttonRetry != null)
                        {
                            buttonRetry.gameObject.SetActive(true);
                        }
                    }
                    break;
            }
            // Stored before the dialog is shown, so any button press already finds the new
            // callback.
            callbackMethod = callback;
            // 显示
            if (dialog != null)
            {
                dialog.SetActive(true);
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        public void CancelDone()
        {
            // 隐藏
            if (dialog != null)
            {
                // Hiding comes before the callback, so a callback that calls Show right away keeps
                // its new dialog visible.
                dialog.SetActive(false);
            }
            // 回调通知
            if (callbackMethod != null)
            {
                // The dialog is closed even when no callback was given.
                callbackMethod(DialogResult.Cancel);
            }
        }

        /// <summary>
        /// 继续
        /// </summary>
        public void ContinueDone()
        {
            // 隐藏
            if (dialog != null)
            {
                dialog.SetActive(false);
            }
            // 回调通知
            if (callbackMethod != null)
            {
                // The loading scene's error dialog treats this, like any result other than Retry,
                // as going on to the next scene.
                callbackMethod(DialogResult.Continue);
            }
        }

        /// <summary>
        /// 重试
        /// </summary>
        public void RetryDone()
        {
            // 隐藏
            if (dialog != null)
            {
                dialog.SetActive(false);
            }
            // 回调通知
            if (callbackMethod != null)
            {
                // LoadingScene answers Retry by restarting the update or repeating its network
                // checks.
                callbackMethod(DialogResult.Retry);
            }
        }

        /// <summary>
        /// 确定
        /// </summary>
        public void OkDone()
        {
            // 隐藏
            if (dialog != null)
            {
                dialog.SetActive(false);
            }
            // 回调通知
            if (callbackMethod != null)
            {
                // OK is the only result LoadingScene takes as consent to download.
                callbackMethod(DialogResult.OK);
            }
        }
        #endregion

    }
}
