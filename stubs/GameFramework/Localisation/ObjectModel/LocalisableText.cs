// Replacement for the Game Framework asset: LocalisableText, written from its callers in this repository.
namespace GameFramework.Localisation.ObjectModel
{
    using System;
    using UnityEngine;

    /// <summary>A text, or a localisation key when IsLocalised.</summary>
    [Serializable]
    public class LocalisableText
    {
        [SerializeField, Tooltip("Whether Data is a localisation key.")]
        private bool _isLocalised;

        [SerializeField, Tooltip("The text, or its localisation key.")]
        private string _data;

        public bool IsLocalised
        {
            get { return _isLocalised; }
            set { _isLocalised = value; }
        }

        public string Data
        {
            get { return _data; }
            set { _data = value; }
        }

        /// <summary>The text (localised when IsLocalised), or null when there is none.</summary>
        public string GetValue()
        {
            if (string.IsNullOrEmpty(_data))
            {
                return null;
            }
            return _isLocalised ? GlobalLocalisation.GetText(_data) : _data;
        }

        public string FormatValue(params object[] args)
        {
            var value = GetValue();
            return value == null ? null : string.Format(value, args);
        }
    }
}
