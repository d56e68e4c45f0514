// Stand-in for the Unity engine: the uGUI graphics (Graphic, Image, Text, CanvasScaler), which keep
// their values and draw nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private int m_FontSize = 14;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }
    }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize,
            ScaleWithScreenSize,
            ConstantPhysicalSize
        }

        [SerializeField] private ScaleMode m_UiScaleMode;
        [SerializeField] private Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        [SerializeField] private float m_MatchWidthOrHeight;
        [SerializeField] private float m_ScaleFactor = 1f;

        public ScaleMode uiScaleMode
        {
            get { return m_UiScaleMode; }
            set { m_UiScaleMode = value; Handle(); }
        }

        public Vector2 referenceResolution
        {
            get { return m_ReferenceResolution; }
            set { m_ReferenceResolution = value; Handle(); }
        }

        public float matchWidthOrHeight
        {
            get { return m_MatchWidthOrHeight; }
            set { m_MatchWidthOrHeight = value; Handle(); }
        }

        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set { m_ScaleFactor = value; Handle(); }
        }

        private void OnEnable()
        {
            Handle();
        }

        /// <summary>
        /// Gives the canvas its scale factor as the engine's scaler does (here as it is enabled and as its
        /// values are set): scaling with the screen size, from the screen's width over the reference width
        /// (match 0) to its height over the reference height (match 1) on a log scale; else the constant one.
        /// </summary>
        private void Handle()
        {
            GetComponent<Canvas>().scaleFactor = m_UiScaleMode != ScaleMode.ScaleWithScreenSize ? m_ScaleFactor
                : Mathf.Pow(2f, Mathf.Lerp(Mathf.Log(Screen.width / m_ReferenceResolution.x, 2f), Mathf.Log(Screen.height / m_ReferenceResolution.y, 2f), m_MatchWidthOrHeight));
        }
    }
}

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    /// <summary>
    /// A canvas: its units are screen pixels from the bottom-left corner. Rendered through a camera,
    /// it is placed (as its mode or camera is set) on the camera's plane at the plane distance, turned
    /// with the camera, so that each unit still covers one pixel there.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] private float m_ScaleFactor = 1f;
        [SerializeField] private RenderMode m_RenderMode;
        [SerializeField] private Camera m_Camera;
        [SerializeField] private float m_PlaneDistance = 100f;

        public Rect pixelRect
        {
            get { return new Rect(0f, 0f, Screen.width, Screen.height); }
        }

        public RenderMode renderMode
        {
            get { return m_RenderMode; }
            set { m_RenderMode = value; Place(); }
        }

        public Camera worldCamera
        {
            get { return m_Camera; }
            set { m_Camera = value; Place(); }
        }

        private void Place()
        {
            if (m_RenderMode != RenderMode.ScreenSpaceCamera || m_Camera == null)
            {
                return;
            }
            var origin = m_Camera.ScreenToWorldPoint(new Vector3(0f, 0f, m_PlaneDistance));
            transform.position = origin;
            transform.rotation = m_Camera.transform.rotation;
            transform.localScale = Vector3.one * Vector3.Distance(origin, m_Camera.ScreenToWorldPoint(new Vector3(1f, 0f, m_PlaneDistance)));
        }

        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set { m_ScaleFactor = value; }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }
    }
}
