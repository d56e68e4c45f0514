/*
 * Spawns a configured prefab as a child of the active player, at a set local position and
 * rotation. The prefab reference is stored through the framework's object-reference container.
 * GetReferencesForContainer packs it into a one-element array and SetReferencesFromContainer reads
 * that slot back, so the two must agree on it.
 */
using GaldaRix.GameStructure.Players;
using GaldaRix.GameStructure.Players.Components;
using GameFramework.GameStructure.Game.ObjectModel.Abstract;
using GameFramework.Helper;
using UnityEngine;



namespace GaldaRix.GameStructure.Players.GameActions
{

    [System.Serializable]
    /// <summary>
    /// An Action to instantiate a prefab on the currently running player
    /// </summary>
    [ClassDetails(
        "Player: Instantiate GameObject",
        "Player/Instantiate GameObject",
        "Instantiate GameObject on the currently running player."
    )]
    public class GameActionInstantiateOnPlayer : GameAction
    {

        public GameObject Prefab;

        public Quaternion Rotation = Quaternion.identity;

        public Vector3 Position = Vector3.zero;


        public override void SetReferencesFromContainer(Object[] objectReferences)
        {
            // Only a one-element array is accepted; any other array leaves Prefab unchanged, and
            // an entry that is not a GameObject sets it to null.
            if (null != objectReferences && 1 == objectReferences.Length)
                this.Prefab = objectReferences[0] as GameObject;
        }



        public override Object[] GetReferencesForContainer()
        {
            return new Object[] 
            {
                this.Prefab
            };
        }



        protected override void Execute(bool isStart)
        {
            if (null == Prefab || !PlayerController.IsActive)
                return;

            var playerGameObject = PlayerController.Instance.gameObject;
            if (null != playerGameObject)
            {
                var ins = Object.Instantiate(Prefab, playerGameObject.transform);
                // Position and Rotation are applied in the player's local space after parenting,
                // so the spawned object moves with the player.
                ins.transform.localPosition = this.Position;
                ins.transform.localRotation = this.Rotation;
            }
        }
    }
}
