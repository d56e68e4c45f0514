/*
 * Holds this scene for three seconds, then loads the scene named by GameEndedScene.
 */
using GameFramework.GameObjects.Components;
using GameFramework.GameStructure;
using System.Collections;
using UnityEngine;



namespace GaldaRix.Scenes.Adventure
{
    
    public class GameAdsScene : Singleton<GameAdsScene>
    {

        /// <summary>
        /// 游戏结束时的结束场景名
        /// </summary>
        [Tooltip("游戏结束时的结束场景名")]
        public string GameEndedScene = "GameEnd";



        /// <summary>
        /// The wait runs as a coroutine, so it ends early if this object is deactivated or
        /// destroyed.
        /// </summary>
        private void Start()
        {
            // - Enter game end scene
          StartCoroutine(DelayEnterGameEndScene(3));
        }



        private IEnumerator DelayEnterGameEndScene(float delay)
        {
            // WaitForSeconds counts scaled time, so with a time scale of zero the scene stays
            // indefinitely.
            yield return new WaitForSeconds(delay);

            // - Enter game end scene
            GameKernel.LoadScene(GameEndedScene);
        }
    }
}
