/*
 * Makes the Button components on direct children act as a single-choice group, where the chosen
 * button shows the hover colours and the other members show the normal colours. Awake collects the
 * children, hooks each click to GroupButtonClickHandler, paints each one normal and then clicks
 * the first collected button so one starts chosen. The handler repaints the previous HoverButton
 * normal and the clicked one with hover colours. UpdateButtonColors does the painting through the
 * button's graphic and its first Text.
 */
namespace GameFramework.UI.Buttons.Components
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;

    public class ColorBasedButtonGroup : MonoBehaviour
    {
        [Header("Normal")]
        [SerializeField] private Color _normalBackgroundColor = Color.black;
        [SerializeField] private Color _normalTextColor = Color.white;

        [Header("Hover")]
        [SerializeField] private Color _hoverBackgroundColor = Color.white;
        [SerializeField] private Color _hoverTextColor = Color.black;

        /// <summary>
        /// Values are null for member buttons that have no ButtonGroupElement.
        /// </summary>
        private Dictionary<Button, ButtonGroupElement> Buttons = new Dictionary<Button, ButtonGroupElement>();

        /// <summary>
        /// Setting a colour does not repaint existing buttons; the new value takes effect on the
        /// next click.
        /// </summary>
        public Color NormalBackgroundColor { get => _normalBackgroundColor; set => _normalBackgroundColor = value; }
        public Color NormalTextColor { get => _normalTextColor; set => _normalTextColor = value; }
        public Color HoverBackgroundColor { get => _hoverBackgroundColor; set => _hoverBackgroundColor = value; }
        public Color HoverTextColor { get => _hoverTextColor; set => _hoverTextColor = value; }
        public Button HoverButton { get; protected set; }

        private void Awake()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Button foundButton = transform.GetChild(i).GetComponent<Button>();
                if (foundButton != null)
                {
                    ButtonGroupElement groupElement = foundButton.GetComponent<ButtonGroupElement>();
                    // A button joins unless it carries a ButtonGroupElement with IgnoreGroup set;
                    // ignored buttons keep their own colours and get no group listener.
                    if (groupElement == null || groupElement.IgnoreGroup == false)
                    {
                        // foundButton is declared inside the loop, so each lambda captures its own
                        // button.
                        foundButton.onClick.AddListener(() =>
                        {
                            GroupButtonClickHandler(foundButton);
                        });

                        UpdateButtonColors(foundButton, NormalBackgroundColor, NormalTextColor);

                        Buttons.Add(foundButton, groupElement);
                    }
                }
            }
            
            if (Buttons.Count > 0)
            {
                // Invoking onClick runs all of the button's listeners, not only the group handler,
                // so the first member starts chosen exactly as if clicked.
                Buttons.First().Key.onClick.Invoke();
            }
        }

        private void UpdateButtonColors(Button button, Color backgroundColor, Color textColor)
        {
            // targetGraphic wins; the Image on the button is used only when no target graphic is
            // set.
            if (button.targetGraphic != null)
            {
                button.targetGraphic.color = backgroundColor;
            }
            else
            {
                Image img = button.GetComponent<Image>();
                if (img != null)
                {
                    img.color = backgroundColor;
                }
            }

            // GetComponentInChildren checks the button itself before its children, and only the
            // first Text found is recoloured.
            Text text = button.GetComponentInChildren<Text>();
            if (text != null)
            {
                text.color = textColor;
            }
        }

        private void GroupButtonClickHandler(Button button)
        {
            // Clicking the button that is already chosen changes nothing.
            if (HoverButton == button)
            {
                return;
            }

            if (HoverButton != null)
            {
                UpdateButtonColors(HoverButton, NormalBackgroundColor, NormalTextColor);
            }

            UpdateButtonColors(button, HoverBackgroundColor, HoverTextColor);

            HoverButton = button;
        }
    }
}
