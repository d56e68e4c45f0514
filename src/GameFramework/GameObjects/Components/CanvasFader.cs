/*
 * Fades a canvas in and out through its CanvasGroup alpha. FadeInStart shows the canvas,
 * BeginFadeOut brings alpha back down, and Update moves alpha each frame, checking fade-out before
 * fade-in. When fade-out ends, the canvas is hidden and FadeOutFinished is raised.
 */
using System;
using UnityEngine;

namespace GameFramework.GameObjects.Components
{
    /// <summary>
    /// 用于场景切换时的渐黑效果。将渐黑效果在挂载脚本上绑定的事件，触发即开始渐变，不开则关
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    [RequireComponent(typeof(Canvas))]
    public class CanvasFader : MonoBehaviour
    {    
        public event Action FadeOutFinished;

        public float _fadeInSpeed;
        public float _fadeOutSpeed = 1f;

        private CanvasGroup _canvasGroup;
        private Canvas _canvas;

        private bool _loadingStart;
        private bool _fadeOutStart;
        private float _alpha;


        private void Awake()
        {
            _canvas = GetComponent<Canvas>();
            _canvasGroup = GetComponent<CanvasGroup>();
            // The canvas stays hidden until FadeInStart is called.
            _canvas.enabled = false;
        }

        // 开始渐入
        public void FadeInStart()
        {
            // A fade-in speed below 0.1 means no fade, and alpha starts at 1 straight away.
            _loadingStart = _fadeInSpeed >= 0.1f;
            _canvasGroup.alpha = _alpha = _loadingStart ? 0f : 1f;
            _canvas.enabled = true;
            _fadeOutStart = false;
        }

        // 开始渐出
        public void BeginFadeOut()
        {
            _loadingStart = false;
            // Fade-out starts from the current _alpha, so calling it partway through a fade-in
            // fades down from that point.
            _fadeOutStart = true;
        }

        private void Update()
        {
            // 渐出
            if (_fadeOutStart)
            {
                // With _fadeOutSpeed 1, fading from full takes one second.
                _alpha -= _fadeOutSpeed * Time.deltaTime;
                // A speed below 0.1 finishes the fade-out on the first frame.
                if (_alpha <= 0f || _fadeOutSpeed < 0.1f)
                {
                    _canvasGroup.alpha = _alpha = 0f;
                    _canvas.enabled = false;
                    _fadeOutStart = false;
                    _loadingStart = false;

                    if (FadeOutFinished != null)
                        FadeOutFinished();
                }
                else
                {
                    _canvasGroup.alpha = _alpha;
                }
            }
            // 渐入
            else if (_loadingStart)
            {
                // With _fadeInSpeed 2, alpha goes from 0 to 1 in half a second.
                _alpha += _fadeInSpeed * Time.deltaTime;
                if (_alpha >= 1f || _fadeInSpeed < 0.1f)
                {
                    _canvasGroup.alpha = _alpha = 1f;
                    _loadingStart = false;
                }
                else
                {
                    _canvasGroup.alpha = _alpha;
                }
            }
        }
    }
}
