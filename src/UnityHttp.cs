/*
 * Implements INetwork with Unity's WWW and UnityWebRequest, running each public request as a
 * coroutine on UIRoot.Instance and calling back only on success. urlQueue counts requests in
 * flight: GET, POST and GetText enqueue before sending and dequeue once the reply arrives, so
 * IsRequesting is true while any waits. The form-posting Request adds device and token fields, and
 * text replies not wrapped in braces are reversed and Base64-decoded. Helpers map a url to a
 * hashed file under the temporary cache path and treat files older than the configured days as
 * stale.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Experimental.Networking;
using Galrinex.VrPlayer.Device;
using Galrinex.VrPlayer.Internal;
using Galrinex.VrPlayer.Model;

public class UnityHttp : INetwork
{
    /// <summary>
    /// Only the count matters: Dequeue removes the oldest entry, which need not be the url of the
    /// request that just finished.
    /// </summary>
    private Queue<string> urlQueue = new Queue<string>();

    public bool IsRequesting()
    {
        return urlQueue.Count > 0;
    }

    public void Request(string url, Dictionary<string, string> data, System.Action<string> onRespond)
    {
        if (data == null)
        {
            data = new Dictionary<string, string>();
        }
        // Add throws if the caller's dictionary already holds platform, version or token, and a
        // passed-in dictionary is changed in place.
        data.Add("platform", BaseDevice.GetDevice().GetPlatform());
        data.Add("version", BaseDevice.GetDevice().GetAppVersion());
        data.Add("token", Utils.EncryptToken());
        UIRoot.Instance.StartCoroutine(POST(url, data, onRespond));
    }

    public void Request(string url, System.Action<string> onRespond)
    {
        UIRoot.Instance.StartCoroutine(GetText(url, onRespond));
    }

    /// <summary>
    /// A GET of a text reply, queued as the others are.
    /// </summary>
    private IEnumerator GetText(string url, System.Action<string> onRespond)
    {
        // The url leaves the queue before the error check, so a failed request stops counting too.
        urlQueue.Enqueue(url);
        WWW www = new WWW(url);
        yield return www;
        urlQueue.Dequeue();
        if (!string.IsNullOrEmpty(www.error))
        {
            LogUtil.LogError("Request is fail : " + www.error);
            yield break;
        }
        if (onRespond != null)
        {
            onRespond(www.text);
        }
    }

    /// <summary>
    /// Textures go through GET, which uses WWW and the urlQueue, not through GetTexture.
    /// </summary>
    public void Request(string url, System.Action<Texture2D> onRespond)
    {
        UIRoot.Instance.StartCoroutine(GET(url, onRespond));
    }

    private IEnumerator GetTexture(string url, System.Action<Texture2D> onRespond)
    {
        using (UnityWebRequest request = UnityWebRequest.GetTexture(url))
        {
            yield return request.Send();
            if (!request.isError)
            {
                if (onRespond != null)
                {
                    onRespond((request.downloadHandler as DownloadHandlerTexture).texture);
                }
            }
            else
            {
                LogUtil.LogError("Request is fail : " + request.error);
            }
        }
    }

    private IEnumerator PostText(string url, Dictionary<string, string> post, System.Action<string> onRespond)
    {
        WWWForm form = new WWWForm();

        foreach (KeyValuePair<string, string> item in post)
        {
            form.AddField(item.Key, item.Value);
        }

        using (UnityWebRequest request = UnityWebRequest.Post(url, form))
        {
            yield return request.Send();
            if (!request.isError)
            {
                string serverData = request.downloadHandler.text;
                // Replies that do not both start with { and end with } are taken as encoded: the
                // characters are reversed and the result is Base64-decoded, so a reply "abc" is
                // decoded from "cba".
                if (!serverData.StartsWith("{") || !serverData.EndsWith("}"))
                {
                    char[] arr = serverData.ToCharArray();
                    System.Array.Reverse(arr);
                    serverData = Utils.DecodeBase64(new string(arr));
                }
                LogUtil.Log(string.Format("url:{0}, result:{1}",url,serverData));
                if (onRespond != null)
                {
                    onRespond(serverData);
                }
            }
            else
            {
                LogUtil.LogError("Request is fail : " + request.error);
            }
        }
    }

    /// <summary>
    /// GET请求
    /// </summary>
    public IEnumerator GET(string url, System.Action<Texture2D> onRespond)
    {
        urlQueue.Enqueue(url);
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone)
        {
            // Dequeued before the callback, so a callback that throws leaves no request behind.
            urlQueue.Dequeue();
            if (!string.IsNullOrEmpty(www.error))
            {
                LogUtil.LogError("Request is fail : " + www.error);
                yield break;
            }
            if (onRespond != null)
            {
                onRespond(www.texture);
            }
        }
    }

    /// <summary>
    /// POST请求
    /// </summary>
    public IEnumerator POST(string url, Dictionary<string, string> post,System.Action<string> onRespond)
    {
        urlQueue.Enqueue(url);
        WWWForm form = new WWWForm();
        foreach (KeyValuePair<string, string> post_arg in post)
        {
            form.AddField(post_arg.Key, post_arg.Value);
        }
        WWW www = new WWW(url, form);
        yield return www;
        if (www.isDone)
        {
            // Dequeued before the callback, so a callback that throws leaves no request behind.
            urlQueue.Dequeue();
            if (!string.IsNullOrEmpty(www.error))
            {
                LogUtil.LogError("Request is fail : " + www.error);
                yield break;
            }
            string serverData = www.text;
            LogUtil.Log("WWW Ok!: " + serverData);
            if (!serverData.StartsWith("{") || !serverData.EndsWith("}"))
            {
                char[] arr = serverData.ToCharArray();
                System.Array.Reverse(arr);
                serverData = Utils.DecodeBase64(new string(arr));
            }

            if (onRespond != null)
            {
                onRespond(serverData);
            }
        }
    }

    // 检测缓存中是否存在该资源的缓存文件，将url改为file://FilePath
    bool HasCachedTexture(ref string url)
    {
        string filePath = Application.temporaryCachePath;
        filePath += "/" + Utils.GetInt64HashCode(url);

        // A file counts as cached only if it exists and is fresh; otherwise url is left unchanged
        // and false is returned.
        bool fileExist = File.Exists(filePath) && !CheckFileOutOfDate(filePath);
        if (fileExist)
        {
            url = "file://" + filePath;
        }
        return fileExist;
    }

    // 检查缓存文件是否过期
    bool CheckFileOutOfDate(string filePath)
    {
        System.DateTime last = File.GetLastWriteTimeUtc(filePath);
        double interval = System.DateTime.UtcNow.Subtract(last).TotalHours;
        // Stale means older than cacheDays whole days; with cacheDays = 3 a file last written 73
        // hours ago is stale, one written 72 hours ago is not.
        return interval > 24 * CacheData.cacheDays;
    }

    // 缓存资源
    private void CacheTexture(string filePath, byte[] bytes)
    {
        // Any previous file at the path is removed before the bytes are written, so the cache
        // keeps one file per url hash.
        if (File.Exists(filePath))
        {
            // 删除旧的
            File.Delete(filePath);
        }
        // 写入缓存
        File.WriteAllBytes(filePath, bytes);
    }

}
