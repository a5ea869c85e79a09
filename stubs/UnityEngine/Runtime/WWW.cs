// Stand-in for UnityEngine.WWW (Unity engine): a real HTTP request (or file:// read) on a background task;
// LoadFromCacheOrDownload reads a bundle from the Caching folder, or downloads it and keeps it there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        // The default handler honours the http_proxy environment variable.
        private static readonly HttpClient s_client = new HttpClient();

        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private readonly string _url;
        private readonly string _cacheFile;
        private volatile bool _isDone;
        private byte[] _bytes = new byte[0];
        private string _error;
        private Texture2D _texture;
        private AssetBundle _assetBundle;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        public WWW(string url, byte[] postData) : this(url, postData, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, headers, null)
        {
        }

        private WWW(string url, byte[] postData, Dictionary<string, string> headers, string cacheFile)
        {
            _url = url;
            _cacheFile = cacheFile;
            Task.Run(() => FetchAsync(postData, headers));
        }

        public string url
        {
            get { return _url; }
        }

        public bool isDone
        {
            get { return _isDone; }
        }

        public float progress
        {
            // Reports 0 until the request finishes and then 1, with nothing in between; Unity
            // reports the fraction already downloaded while the request is running.
            get { return _isDone ? 1f : 0f; }
        }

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
            get
            {
                byte[] data = bytes;
                bool bom = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF;
                return bom ? Encoding.UTF8.GetString(data, 3, data.Length - 3) : Encoding.UTF8.GetString(data);
            }
        }

        // Images are not decoded: a blank texture stands for the downloaded one.
        public Texture2D texture
        {
            get { return _texture ?? (_texture = new Texture2D(2, 2)); }
        }

        public AssetBundle assetBundle
        {
            get { return _isDone && _error == null ? (_assetBundle ?? (_assetBundle = new AssetBundle(text))) : null; }
        }

        public override bool keepWaiting
        {
            get { return !_isDone; }
        }

        public void Dispose()
        {
            _cancel.Cancel();
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            string cacheFile = Caching.PathOf(url, version);
            return File.Exists(cacheFile) ? new WWW(new Uri(cacheFile).AbsoluteUri) : new WWW(url, null, null, cacheFile);
        }

        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
        {
            // The crc argument is ignored here, so a bundle is never checked. In Unity a non-zero
            // crc is compared with the checksum of the downloaded contents, and a mismatch gives
            // an error.
            return LoadFromCacheOrDownload(url, version);
        }

        public static string EscapeURL(string s)
        {
            return EscapeURL(s, Encoding.UTF8);
        }

        public static string EscapeURL(string s, Encoding e)
        {
            return HttpUtility.UrlEncode(s, e);
        }

        public static string UnEscapeURL(string s)
        {
            return UnEscapeURL(s, Encoding.UTF8);
        }

        public static string UnEscapeURL(string s, Encoding e)
        {
            return HttpUtility.UrlDecode(s, e);
        }

        private async Task FetchAsync(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (_url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    _bytes = File.ReadAllBytes(new Uri(_url).LocalPath);
                    return;
                }
                using (HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, _url))
                {
                    if (postData != null)
                    {
                        request.Content = new ByteArrayContent(postData);
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                    }
                    if (headers != null)
                    {
                        foreach (KeyValuePair<string, string> header in headers)
                        {
                            if (header.Value == null)
                            {
                                continue;
                            }
                            if (request.Content != null && header.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                            {
                                request.Content.Headers.Remove(header.Key);
                                request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                            }
                            else
                            {
                                request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                            }
                        }
                    }
                    using (HttpResponseMessage response = await s_client.SendAsync(request, _cancel.Token).ConfigureAwait(false))
                    {
                        _bytes = await response.Content.ReadAsByteArrayAsync(_cancel.Token).ConfigureAwait(false);
                        if (!response.IsSuccessStatusCode)
                        {
                            _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                        else if (_cacheFile != null)
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(_cacheFile));
                            File.WriteAllBytes(_cacheFile, _bytes);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _error = e.Message;
            }
            finally
            {
                _isDone = true;
            }
        }
    }
}
