using System.Collections;
using GameFramework.GameObjects.Components;
using UnityEngine;
using UnityEngine.UI;

namespace GaldaRix.UI.Other.Components
{
    /// <summary>
    /// 系统消息: a timed on-screen message, kept across scenes. Show puts the message on the label for
    /// the given seconds, then hides it; a newer message replaces the one shown.
    /// </summary>
    public class SystemMessage : SingletonPersistant<SystemMessage>
    {
        [SerializeField]
        [Tooltip("显示消息的文本，没有消息时隐藏")]
        private Text _messageText;

        public Text MessageText { get => _messageText; set => _messageText = value; }

        /// <summary>
        /// 显示消息，指定秒数后隐藏
        /// </summary>
        /// <param name="message">要显示的消息</param>
        /// <param name="seconds">显示的秒数</param>
        public static void Show(string message, float seconds)
        {
            if (Instance == null)
            {
                Debug.Log("SystemMessage not ready: " + message);
                return;
            }

            Instance.StopAllCoroutines();
            Instance.MessageText.text = message;
            Instance.MessageText.gameObject.SetActive(true);
            Instance.StartCoroutine(Instance.HideAfter(seconds));
        }

        private IEnumerator HideAfter(float seconds)
        {
            // Real time, so a message shown while the game is paused still goes away.
            yield return new WaitForSecondsRealtime(seconds);
            MessageText.gameObject.SetActive(false);
        }
    }
}
