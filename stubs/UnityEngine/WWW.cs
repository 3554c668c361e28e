// Stand-in for the Unity engine's WWW: a real HTTP GET, or POST of the given bytes, run with
// HttpClient on the thread pool; the engine's coroutines wait until it is done.
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private static readonly HttpClient _client = new HttpClient();

        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private volatile bool _isDone;
        private byte[] _bytes = new byte[0];
        private string _error;
        private long _received;
        private long _length;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, byte[] postData)
        {
            Task.Run(() => _Run(url, postData));
        }

        private async Task _Run(string url, byte[] postData)
        {
            try
            {
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                }
                using (var response = await _client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, _cancel.Token))
                {
                    _length = response.Content.Headers.ContentLength ?? 0;
                    var body = new MemoryStream();
                    using (var stream = await response.Content.ReadAsStreamAsync(_cancel.Token))
                    {
                        var buffer = new byte[16384];
                        int read;
                        while ((read = await stream.ReadAsync(buffer, 0, buffer.Length, _cancel.Token)) > 0)
                        {
                            body.Write(buffer, 0, read);
                            Interlocked.Add(ref _received, read);
                        }
                    }
                    _bytes = body.ToArray();
                    if (!response.IsSuccessStatusCode)
                    {
                        _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                _error = e.Message;
            }
            _isDone = true;
        }

        /// <summary>
        /// True once the request has finished, with or without an error.
        /// </summary>
        public bool isDone
        {
            get { return _isDone; }
        }

        /// <summary>
        /// Null until done, and after a success.
        /// </summary>
        public string error
        {
            get { return _isDone ? _error : null; }
        }

        public byte[] bytes
        {
            get { return _isDone ? _bytes : new byte[0]; }
        }

        public string text
        {
            get { return _isDone ? new UTF8Encoding(false).GetString(_bytes).TrimStart('\uFEFF') : string.Empty; }
        }

        public float progress
        {
            get
            {
                if (_isDone)
                {
                    return 1;
                }
                long length = Interlocked.Read(ref _length);
                return length > 0 ? (float)Interlocked.Read(ref _received) / length : 0;
            }
        }

        /// <summary>
        /// Aborts the request if it is still running.
        /// </summary>
        public void Dispose()
        {
            _cancel.Cancel();
        }
    }
}
