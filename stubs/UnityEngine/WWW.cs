// Stand-in for UnityEngine.WWW: a real HTTP request (HttpClient), started when the object is made,
// that a coroutine waits for with `yield return www`. As in Unity, a reply whose status is not 2xx
// sets error ("404 Not Found") and still gives its body in text.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        private static readonly HttpClient sClient = new HttpClient();

        private volatile bool mDone;
        private string mError;
        private byte[] mBytes;

        public WWW(string url, WWWForm form)
        {
            Begin(url, form.data, form.headers);
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            Begin(url, postData, headers);
        }

        private void Begin(string url, byte[] postData, Dictionary<string, string> headers)
        {
            HttpRequestMessage request;
            try
            {
                request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            }
            catch (Exception e)
            {
                mError = e.Message;
                mDone = true;
                return;
            }
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
            }
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> h in headers)
                {
                    if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                    {
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
            }
            Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage response = await sClient.SendAsync(request))
                    {
                        mBytes = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode)
                        {
                            mError = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
                catch (Exception e)
                {
                    mError = e.Message;
                }
                finally
                {
                    request.Dispose();
                    mDone = true;
                }
            });
        }

        public bool isDone
        {
            get { return mDone; }
        }

        /// <summary>Null while running and after a 2xx reply.</summary>
        public string error
        {
            get { return mDone ? mError : null; }
        }

        public string text
        {
            get { return mDone && mBytes != null ? Encoding.UTF8.GetString(mBytes) : string.Empty; }
        }

        public override bool keepWaiting
        {
            get { return !mDone; }
        }
    }
}
