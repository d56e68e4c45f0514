using GameFramework;
using GameFramework.GameObjects.Components;
using GameFramework.GameStructure;
using UnityEngine;

namespace GameFrameworkTutorials.Animation.ValueChanges.Scripts
{
    /// <summary>
    /// This script is used to listen for events of the VaulueChanges animation to update the corresponding values
    /// </summary>
    public class AnimationValueChanges : MonoBehaviour
    {
        /// <summary>
        /// Called from animation events. Each call changes the player's score by one point.
        /// </summary>
        public void IncreasePlayerScore()
        {
            GameManager.Instance.Player.AddPoints(1);
        }

        public void DecreasePlayerScore()
        {
            GameManager.Instance.Player.AddPoints(-1);
        }
    }
}
