// Replacement for the Game Framework asset: the pickup runner, a small component that runs game actions, written for the callers in this repository.
namespace GameFramework.GameStructure.Game.Components
{
    using System;
    using System.Collections.Generic;
    using ObjectModel.Abstract;
    using UnityEngine;

    /// <summary>
    /// A pickup: when an object tagged Player enters its trigger, it runs its game actions once and
    /// removes itself. Each action is kept as its class, its data (JSON) and its engine references
    /// (the action's container), so that a copy of the pickup holds the same actions.
    /// </summary>
    public class PickupRunner : MonoBehaviour
    {
        [Serializable]
        public class GameActionReference
        {
            public string ClassName;
            public string Data;
            public UnityEngine.Object[] References;
        }

        [SerializeField, Tooltip("The game actions run on pick-up.")]
        private List<GameActionReference> _actions = new List<GameActionReference>();

        private bool isPickedUp;

        public void AddAction(GameAction action)
        {
            _actions.Add(new GameActionReference { ClassName = action.GetType().AssemblyQualifiedName, Data = JsonUtility.ToJson(action), References = action.GetReferencesForContainer() });
        }

        private void OnTriggerEnter(Collider other)
        {
            if (isPickedUp || !other.CompareTag("Player"))
            {
                return;
            }
            isPickedUp = true;
            foreach (var reference in _actions)
            {
                var action = (GameAction)Activator.CreateInstance(Type.GetType(reference.ClassName));
                JsonUtility.FromJsonOverwrite(reference.Data, action);
                action.SetReferencesFromContainer(reference.References);
                action.ExecuteAction();
            }
            Destroy(gameObject);
        }
    }
}
