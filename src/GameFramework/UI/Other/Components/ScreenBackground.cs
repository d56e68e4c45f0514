/*
 * Resizes and places a full-screen background Image once, in Start, so that it covers or fits the
 * canvas area while keeping its own aspect ratio. It works out the screen size in canvas units
 * from the canvas pixel rect and a scale factor. It then scales the image's current sizeDelta to
 * match that size in width or in height, depending on the aspect ratios and Overflow. Finally it
 * shifts the image so that the edge or corner named by Alignment meets the matching screen edge.
 * With Overflow the image covers the screen and may be cropped; without it the image fits inside
 * and may leave bars.
 */
namespace GameFramework.UI.Other.Components
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// 屏幕背景
    /// </summary>
    [RequireComponent(typeof(Image))]
    [AddComponentMenu("Game Framework/UI/Screen/Screen Background")]
    public class ScreenBackground : MonoBehaviour
    {
        [SerializeField]
        private SpriteAlignment _alignment;

        [SerializeField]
        private bool _overflow = true;

        /// <summary>
        /// 图像位置
        /// </summary>
        public SpriteAlignment Alignment { get => _alignment; set => _alignment = value; }

        /// <summary>
        /// 是否溢出显示
        /// </summary>
        public bool Overflow { get => _overflow; set => _overflow = value; }

        /// <summary>
        /// 屏幕适配处理
        /// </summary>
        private void Start()
        {
            // 获取画布组件
            Canvas canvas = GetComponentInParent<Canvas>();
            // A CanvasScaler on the canvas object is required, since its properties are read
            // without a null check.
            CanvasScaler canvasScaler = canvas.transform.GetComponent<CanvasScaler>();
            // 以屏幕像素获取适配的屏幕大小
            Vector2 canvasPixelSize = new Vector2(canvas.pixelRect.width, canvas.pixelRect.height);
            // Both branches below overwrite this starting value.
            Vector2 screenPixelSize = canvasPixelSize;

            // 当画布的缩放模式为指定设配屏幕时，画布大小为屏幕大小除以画布的缩放因子
            if (canvasScaler.uiScaleMode == CanvasScaler.ScaleMode.ScaleWithScreenSize)
            {
                // In ScaleWithScreenSize mode the scaler sets the canvas's scale factor from the
                // reference resolution, and the canvas keeps the screen's aspect ratio.
                screenPixelSize = canvasPixelSize / canvas.scaleFactor;
            }
            else
            {
                // 当画布的缩放模式不是指定适配屏幕时需要根据缩放因子计算屏幕大小
                screenPixelSize = canvasPixelSize / canvasScaler.scaleFactor;
            }

            // The image's current sizeDelta is its source size, so it must be set to the picture's
            // proportions before Start runs.
            Image image = GetComponent<Image>();

            // 获取背景图像的源始大小
            Vector2 sourceSize = image.rectTransform.sizeDelta;

            // 计算适配后大小
            float screenAspect = screenPixelSize.x / screenPixelSize.y;
            // When the aspect ratios are equal, the first branch sizes the image to the screen.
            float imageAspect = sourceSize.x / sourceSize.y;
            Vector2 resizedSize = sourceSize;

            // 使图像适配屏幕大小
            if (imageAspect <= screenAspect && Overflow || imageAspect >= screenAspect && !Overflow)
            {
                resizedSize.x = screenPixelSize.x;
                resizedSize.y = resizedSize.x / imageAspect;
            }
            else if (imageAspect > screenAspect && Overflow || imageAspect < screenAspect && !Overflow)
            {
                resizedSize.y = screenPixelSize.y;
                resizedSize.x = resizedSize.y * imageAspect;
            }

            image.rectTransform.sizeDelta = resizedSize;

            // 位置调整
            Vector3 localPosition = image.transform.localPosition;
            float x = localPosition.x;
            float y = localPosition.y;
            // These are half the overflow when the image is larger than the screen and negative
            // half-gaps when it is smaller. In the Overflow example diffHeight is 420 and
            // diffWidth is 0.
            float diffWidth = (resizedSize.x - screenPixelSize.x) / 2;
            float diffHeight = (resizedSize.y - screenPixelSize.y) / 2;

            switch (Alignment)
            {
                case SpriteAlignment.Center:
                    // Converting Vector2.zero to a Vector3 also sets z to 0, and any existing
                    // offset is dropped.
                    localPosition = Vector2.zero;
                    break;

                case SpriteAlignment.TopCenter:
                    // Subtracting the current y as well makes the result independent of the
                    // starting offset, ending at y = −diffHeight. With the image centred on the
                    // screen, this brings its top edge to the screen top; for a 1920-tall image on
                    // 1080 that is y = −420.
                    localPosition.y -= diffHeight + y;
                    localPosition.x = 0;
                    break;

                case SpriteAlignment.RightCenter:
                    // Ends at x = −diffWidth, which brings the right edge to the screen's right
                    // edge for both larger and smaller images.
                    localPosition.x -= diffWidth + x;
                    localPosition.y = 0;
                    break;

                case SpriteAlignment.BottomCenter:
                    // Ends at y = +diffHeight, which brings the bottom edge to the screen bottom.
                    localPosition.y += diffHeight - y;
                    localPosition.x = 0;
                    break;

                case SpriteAlignment.LeftCenter:
                    // Ends at x = +diffWidth, which brings the left edge to the screen's left
                    // edge.
                    localPosition.x += diffWidth - x;
                    localPosition.y = 0;
                    break;

                case SpriteAlignment.TopLeft:
                    // Each corner combines the horizontal and vertical rules of its two edges.
                    localPosition.x += diffWidth - x;
                    localPosition.y -= diffHeight + y;
                    break;

                case SpriteAlignment.TopRight:
                    localPosition.x -= diffWidth + x;
                    localPosition.y -= diffHeight + y;
                    break;

                case SpriteAlignment.BottomLeft:
                    localPosition.x += diffWidth - x;
                    localPosition.y += diffHeight - y;
                    break;

                case SpriteAlignment.BottomRight:
                    localPosition.x -= diffWidth + x;
                    localPosition.y += diffHeight - y;
                    break;
            }

            // Alignments not listed, such as Custom, leave the position unchanged.
            image.transform.localPosition = localPosition;
        }
    }
}
