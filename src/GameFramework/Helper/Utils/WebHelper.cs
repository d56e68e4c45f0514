namespace GameFramework.Helper.Utils
{
    using System;
    using System.Collections;
    using UnityEngine.Networking;

    /// <summary>
    /// Web requests yielded inside a coroutine.
    /// </summary>
    public static class WebHelper
    {
        /// <summary>
        /// GETs the URL, then calls back once with the text, or with the error.
        /// </summary>
        public static IEnumerator GetAsync(string url, Action<string, string> callback)
        {
            using (var request = UnityWebRequest.Get(url))
            {
                yield return request.SendWebRequest();

                if (request.isNetworkError || request.isHttpError)
                {
                    callback(null, request.error);
                }
                else
                {
                    callback(request.downloadHandler.text, null);
                }
            }
        }
    }
}
