using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GameFramework.GameObjects.Components
{
    /// <summary>
    /// 场景切换：在渐黑效果（CanvasFader）之后加载场景，加载完毕后渐出。
    /// Kept across scene loads; without a fader it loads at once.
    /// </summary>
    public class SceneTransition : Singleton<SceneTransition>
    {
        [SerializeField, Tooltip("场景切换时的渐黑效果（可以不填写）。")]
        private CanvasFader _fader;

        /// <summary>
        /// 场景切换时的渐黑效果
        /// </summary>
        public CanvasFader Fader
        {
            get { return _fader; }
            set { _fader = value; }
        }

        protected override void GameSetup()
        {
            DontDestroyOnLoad(gameObject);
            base.GameSetup();
        }

        /// <summary>
        /// 渐入、加载场景（名称已映射）、渐出
        /// </summary>
        public void LoadScene(string sceneName)
        {
            StartCoroutine(Transit(sceneName));
        }

        private IEnumerator Transit(string sceneName)
        {
            if (_fader != null)
            {
                _fader.FadeInStart();
                // The fader has no fade-in event: its speed is alpha per second, and below 0.1 it is instant.
                if (_fader._fadeInSpeed >= 0.1f)
                {
                    yield return new WaitForSeconds(1f / _fader._fadeInSpeed);
                }
            }

            yield return SceneManager.LoadSceneAsync(sceneName);

            if (_fader != null)
            {
                _fader.BeginFadeOut();
            }
        }
    }
}
