using UnityEngine;
using UnityEngine.UI;
using GameFramework.Localisation;

namespace GaldaRix.UI.Dialogs.Components
{
	/// <summary>
	/// Language toggle item.
	/// </summary>
    [RequireComponent(typeof(Toggle))]
	public class LanguageToggleItem : MonoBehaviour
	{
		/// <summary>
		/// The target language.
		/// </summary>
		[SerializeField]
		private string _targetLanguage;

		/// <summary>
		/// The toggle instance.
		/// </summary>
		private Toggle toggle;

		/// <summary>
		/// Gets or sets the target language.
		/// </summary>
		/// <value>The target language.</value>
		public string TargetLanguage
		{
			// Empty or null means the toggle never changes the language and never shows as on.
			get
			{
				return _targetLanguage;
			}
			set
			{
				_targetLanguage = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is toggle on.
		/// </summary>
		/// <value><c>true</c> if this instance is toggle on; otherwise, <c>false</c>.</value>
		public bool IsToggleOn
		{
			get
			{
				// Reads false before Awake or SetToggleOn has cached the Toggle.
				return toggle != null && toggle.isOn;
			}
		}

		/// <summary>
		/// Sets the toggle by language.
		/// </summary>
		/// <param name="language">Language.</param>
		public void SetToggleOn(string language)
		{
			// Can be called before Awake, so the Toggle is fetched lazily here.
			if(toggle == null)
			{
				toggle = GetComponent<Toggle>();
			}

			// Setting isOn fires onValueChanged, so turning this on also reapplies the language.
			toggle.isOn = !string.IsNullOrEmpty(TargetLanguage) && TargetLanguage == language;
		}

		/// <summary>
		/// Initialize the specified language, label and isOn.
		/// </summary>
		/// <param name="language">Language.</param>
		/// <param name="label">Label.</param>
		/// <param name="isOn">If set to <c>true</c> is on.</param>
		public void Initialize(string language, string label, bool isOn = false)
		{
			TargetLanguage = language;
			GetComponentInChildren<Text>().text = label;
			// Fetched directly rather than through the cached field so it also works before Awake;
			// turning it on can set the global language.
			GetComponent<Toggle>().isOn = isOn;
		}

		/// <summary>
		/// Awake this instance.
		/// </summary>
		private void Awake()
		{
			toggle = GetComponent<Toggle>();
            toggle.onValueChanged.AddListener(
				(bool isOn)=>
				{
					// Only the toggle turning on acts; turning off in a group is ignored so the
					// newly chosen toggle decides the language.
					if(isOn && !string.IsNullOrEmpty(TargetLanguage))
					{
                        GlobalLocalisation.Language = TargetLanguage;
					}
				});
		}
	}
}
