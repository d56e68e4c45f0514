/*
 * Shows the current monster's health on a UI Slider. The fill is coloured by the lives remaining,
 * and the background takes the colour of the next life down, so one life appears layered over the
 * next. MonsterController.TakeDamage drives it through the singleton's SetHealth.
 */
using UnityEngine;
using UnityEngine.UI;
using GameFramework.GameObjects.Components;

namespace GaldaRix.GameStructure.Monsters.Components
{
    [RequireComponent (typeof (Slider))]
    public class MonsterHealthBar : Singleton<MonsterHealthBar>
    {
        #region Data

        [SerializeField]
        private Image _background;
        public Image Background {
            get { return _background; }
            set { _background = value; }
        }

        [SerializeField]
        private Image _fill;
        public Image Fill {
            get { return _fill; }
            set { _fill = value; }
        }

        [SerializeField]
        private Color[] _colors = new Color[5];
        public Color[] Colors {
            get { return _colors; }
            set { _colors = value; }
        }

        private Color defaultColor;

        private Slider slider;

        #endregion


        #region Main

        private void Start ()
        {
            // An empty colour array falls back to red so that the indexing in SetHealth always
            // finds an entry.
            if (Colors.Length == 0)
                Colors = new Color[] { Color.red };
            if (Background != null ) {
                defaultColor = Background.color;
                // The background is hidden until the first SetHealth call shows a life.
                Background.color = new Color(0f, 0f, 0f, 0f);
            }

            slider = GetComponent<Slider>();
            slider.minValue = 0f;
            slider.maxValue = 1f;
            slider.value = 0f;
        }

        public void SetHealth(int lives, float health)
        {
            if (slider == null || Background == null || Fill == null)
                return;
            slider.value = lives > 0 ? health : 0f;
            if (lives <= 0) {
                Background.color = new Color(0f, 0f, 0f, 0f);
                return;
            }

            // Lives beyond the array use the last colour. With five colours and three lives, the
            // fill is Colors[2] and the background Colors[1]; with one life the background returns
            // to its original colour.
            int index = Mathf.Min(lives - 1, Colors.Length - 1);
            Background.color = index > 0 ? Colors[index - 1] : defaultColor;
            Fill.color = Colors[index];
        }
        #endregion
    }
}
