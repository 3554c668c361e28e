/*
 * Downloads one URL through Unity's WWW inside a coroutine, trying up to MAX_RETRY_NUMBER times,
 * and keeps the finished request for IsDone, Progress and the GetData methods to read. Callers run
 * Download as a coroutine and read data only after it ends. After a failure the request is
 * dropped, so the readers return empty text or null. Dispose releases the held request.
 */
using System;
using System.Collections;
using UnityEngine;

public class HttpDownloader : IDisposable
{
    private const int MAX_RETRY_NUMBER = 2; // the initial attempt, plus the number of retries
    private WWW _www;

    public bool IsDone
    {
        // A request that finished with an error counts as not done, which is how Download tells
        // failure from success.
        get { return _www != null && _www.error == null && _www.isDone; }
    }
    
    public float Progress
    {
        get { return _www != null ? _www.progress : 0.0f; }
    }

	// baseUrl:服务器，relativeFilePathName ：请求地址
    public IEnumerator Download(string baseUrl, string relativeFilePathName, byte[] postData = null, string version = "")
    {
        // Puts exactly one slash between base and path: "res" and "a.txt" with version "7" give
        // "res/a.txt?V=7". An empty base stays empty.
        if(!string.IsNullOrEmpty(baseUrl) && baseUrl[baseUrl.Length-1] != '/')
        {
            baseUrl += '/';
        }

        if(string.IsNullOrEmpty(version))
        {
            // Without a version, the whole seconds since the Unix epoch are used, so the query
            // value changes every second.
            version = _GetTimestamp();
        }
        
        string fullUrl = baseUrl + relativeFilePathName + "?V="+ version;

        int retry = 0;
        // Makes at most two attempts, with a one-second wait after each one that fails.
        while (retry < MAX_RETRY_NUMBER)
        {
            // The previous attempt's request is released before the next one replaces it.
            if (_www != null)
            {
                _www.Dispose();
            }

            if (postData == null)
            {
				_www = new WWW(fullUrl);
            }
            else
            {
                _www = new WWW(fullUrl, postData);
            }

			
			yield return _www;

            // The loop ends on the first request that finishes without error.
            if (IsDone)
            {
                break;
            }
            else
            {
                yield return new WaitForSeconds(1.0f);
            }

            ++retry;
        }

        if (!IsDone)
        {
            DebugEx.LogError("Failed to download " + relativeFilePathName);

            _www.Dispose();
            _www = null;
        }
    }

    string _GetTimestamp()
    {
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        return Convert.ToInt32(ts.TotalSeconds).ToString();
    }

    public string GetDataAsText()
    {
        if (!IsDone)
        {
            return string.Empty;
        }

        return _www.text;
    }

    public byte[] GetDataAsBytes()
    {
        if (!IsDone)
        {
            return null;
        }

        return _www.bytes;
    }

    public void Dispose()
    {
        if (_www != null)
        {
            _www.Dispose();
        }
    }
}
