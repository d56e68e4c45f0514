// Stand-in for the Unity engine: the immediate-mode GUI (draws nothing: it records each frame's
// labels by the behaviour that drew them), SpriteAlignment and RectTransformUtility's screen point.
namespace UnityEngine
{
    public class GUI
    {
        /// <summary>Records the label for the behaviour whose OnGUI draws it (the host shows it).</summary>
        public static void Label(Rect position, string text, GUIStyle style)
        {
            StandIn.Runtime.DrawLabel(text);
        }
    }

    public sealed class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();

        public int fontSize { get; set; }
    }

    public sealed class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public enum SpriteAlignment
    {
        Center,
        TopLeft,
        TopCenter,
        TopRight,
        LeftCenter,
        RightCenter,
        BottomLeft,
        BottomCenter,
        BottomRight,
        Custom
    }

    public static class RectTransformUtility
    {
        /// <summary>The screen point of a world point; with no camera (a screen-space canvas) it is (x, y).</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }
    }
}
