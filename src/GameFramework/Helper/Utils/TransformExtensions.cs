namespace GameFramework.Helper.Utils
{
    using UnityEngine;

    /// <summary>
    /// Transform helpers.
    /// </summary>
    public static class TransformExtensions
    {
        /// <summary>
        /// Parents the transform at zero local position and identity local rotation; its scale is left alone.
        /// </summary>
        public static void AlignParent(this Transform t, Transform parent)
        {
            t.SetParent(parent, false);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
        }
    }
}
