// Replacement for the Game Framework asset: DialogInstance and DialogResult, written from their callers in this repository.
namespace GameFramework.UI.Dialogs.Components
{
    using System;
    using GameObjects;
    using Localisation.ObjectModel;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// A dialog: Show sets the texts of its "Title" and "Text" children, shows its target and keeps the
    /// callback; the OK and Cancel buttons (wired to DoneOk and DoneCancel) hide it, record the result
    /// and call the callback.
    /// </summary>
    public class DialogInstance : MonoBehaviour
    {
        public enum DialogResultType
        {
            Ok,
            Cancel
        }

        [SerializeField, Tooltip("The part shown and hidden (this object when empty).")]
        private GameObject _target;

        private Action<DialogInstance> doneCallback;

        public DialogResultType DialogResult { get; private set; }

        /// <summary>Set for dialogs made by DialogManager: they are destroyed once done.</summary>
        public bool DestroyOnClose { get; set; }

        public GameObject Target
        {
            get { return _target != null ? _target : gameObject; }
            set { _target = value; }
        }

        public void Show(string title = null, LocalisableText titleKey = null, string text = null, LocalisableText textKey = null, Action<DialogInstance> callback = null)
        {
            SetText("Title", title ?? (titleKey == null ? null : titleKey.GetValue()));
            SetText("Text", text ?? (textKey == null ? null : textKey.GetValue()));
            doneCallback = callback;
            Target.SetActive(true);
        }

        public void DoneOk()
        {
            Done(DialogResultType.Ok);
        }

        public void DoneCancel()
        {
            Done(DialogResultType.Cancel);
        }

        private void Done(DialogResultType result)
        {
            DialogResult = result;
            Target.SetActive(false);
            if (doneCallback != null)
            {
                doneCallback(this);
            }
            if (DestroyOnClose)
            {
                Destroy(gameObject);
            }
        }

        private void SetText(string child, string value)
        {
            var label = gameObject.GetChildComponentOnNamedGameObject<Text>(child, true);
            if (label != null && value != null)
            {
                label.text = value;
            }
        }
    }

    /// <summary>The results a dialog can end with.</summary>
    public static class DialogResult
    {
        public const DialogInstance.DialogResultType OK = DialogInstance.DialogResultType.Ok;

        public const DialogInstance.DialogResultType Cancel = DialogInstance.DialogResultType.Cancel;
    }
}
