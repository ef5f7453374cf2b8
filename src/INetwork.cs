/*
 * Contract for URL requests that hand textures or strings to callbacks, with a busy check.
 */
using UnityEngine;
using System.Collections.Generic;
 
internal interface INetwork {

    bool IsRequesting ();

    void Request (string url, System.Action<Texture2D> onRespond);

    void Request (string url, System.Action<string> onRespond);

    /// <summary>
    /// Also takes string key-value data for the request.
    /// </summary>
    void Request (string url, Dictionary<string, string> data, System.Action<string> onRespond);
}
