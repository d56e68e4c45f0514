// Replacement for the Game Framework asset: UIHelper, written from its callers in this repository.
namespace GameFramework.UI.Other
{
    using GameObjects;
    using UnityEngine;
    using UnityEngine.UI;

    public static class UIHelper
    {
        /// <summary>Sets the Text of the named descendant, when it has one.</summary>
        public static void SetTextOnChildGameObject(GameObject gameObject, string child, string text, bool includeInactive)
        {
            var label = gameObject.GetChildComponentOnNamedGameObject<Text>(child, includeInactive);
            if (label != null)
            {
                label.text = text;
            }
        }
    }
}
