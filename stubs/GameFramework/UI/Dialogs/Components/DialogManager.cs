// Replacement for the Game Framework asset: DialogManager, written from its callers in this repository.
namespace GameFramework.UI.Dialogs.Components
{
    using GameObjects.Components;
    using UnityEngine;

    /// <summary>Makes dialogs from prefabs under its own object (a canvas).</summary>
    public class DialogManager : Singleton<DialogManager>
    {
        /// <summary>A new dialog from the prefab, destroyed once done.</summary>
        public DialogInstance Create(GameObject prefab)
        {
            var dialog = Instantiate(prefab, transform).GetComponent<DialogInstance>();
            dialog.DestroyOnClose = true;
            return dialog;
        }
    }
}
