// Replacement for the Game Framework asset: the singleton dialogs Settings, PauseWindow and GameOver,
// written from their callers in this repository.
namespace GameFramework.UI.Dialogs.Components
{
    using GameObjects.Components;
    using UnityEngine;

    /// <summary>A singleton on a dialog's object: Show opens its DialogInstance, DoneCallback runs on close.</summary>
    public abstract class SingletonDialog<T> : Singleton<T> where T : Component
    {
        public DialogInstance DialogInstance { get; private set; }

        protected override void Awake()
        {
            DialogInstance = GetComponent<DialogInstance>();
            base.Awake();
        }

        public virtual void Show()
        {
            DialogInstance.Show(callback: DoneCallback);
        }

        public virtual void DoneCallback(DialogInstance dialogInstance)
        {
        }
    }

    /// <summary>The settings dialog.</summary>
    public class Settings : SingletonDialog<Settings>
    {
    }

    /// <summary>The pause window of a level.</summary>
    public class PauseWindow : SingletonDialog<PauseWindow>
    {
    }

    /// <summary>The end-of-level dialog.</summary>
    public class GameOver : SingletonDialog<GameOver>
    {
    }
}
