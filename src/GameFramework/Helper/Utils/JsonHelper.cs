namespace GameFramework.Helper.Utils
{
    using System;
    using UnityEngine;

    /// <summary>
    /// JsonUtility that reports an error instead of throwing.
    /// </summary>
    public static class JsonHelper
    {
        /// <summary>
        /// Overwrites the target's fields from the JSON; on failure returns false and sets the error.
        /// </summary>
        public static bool FromJsonOverwrite(string json, object target, out string error)
        {
            try
            {
                JsonUtility.FromJsonOverwrite(json, target);
                error = null;
                return true;
            }
            catch (ArgumentException ex)
            {
                error = ex.Message;
                return false;
            }
        }
    }
}
