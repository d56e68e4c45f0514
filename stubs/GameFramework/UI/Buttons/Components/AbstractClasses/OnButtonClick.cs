// Replacement for the Game Framework asset: OnButtonClick, written from its callers in this repository.
namespace GameFramework.UI.Buttons.Components.AbstractClasses
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>Calls OnClick when the Button on the same GameObject is clicked.</summary>
    [RequireComponent(typeof(Button))]
    public abstract class OnButtonClick : MonoBehaviour
    {
        protected virtual void Awake()
        {
            GetComponent<Button>().onClick.AddListener(OnClick);
        }

        public abstract void OnClick();
    }
}
