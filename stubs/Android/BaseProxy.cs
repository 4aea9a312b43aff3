// Stands in for the phone SDK's Java side (its BaseProxy class): platform sign-in, exit, payment and
// toasts. Answers reach the game's bridge object "_SDKProxy3" by SendMessage on a later frame, as Java would.
// The platform account's session comes from the sign-in stand-in at EF_SERVER_URL, which later checks it.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Android
{
    public static class BaseProxy
    {
        // What the platform answers; tests set these to play a refused login or a paid order.
        public static int LoginErr = 0;
        public static int PayErr = 1; // the player never pays here
        public static readonly Dictionary<string, string> MetaData = new Dictionary<string, string>();
        public static readonly List<string> Toasts = new List<string>();

        private static readonly HttpClient s_Http = new HttpClient();

        public static int Login(string data)
        {
            string uid = "sdk" + SystemInfo.deviceUniqueIdentifier;
            if (LoginErr != 0)
            {
                Answer("CallbackLogin", Task.FromResult(Encode(new Dictionary<string, object> { { "err", LoginErr } })));
                return 0;
            }
            Answer("CallbackLogin", IssueSession(uid));
            return 0;
        }

        public static int Exit(string data)
        {
            Answer("CallbackExit", Task.FromResult("{}"));
            return 0;
        }

        public static int Pay(string data)
        {
            Answer("CallbackPay", Task.FromResult(Encode(new Dictionary<string, object> { { "err", PayErr } })));
            return 0;
        }

        public static string GetMetaData(string[] names)
        {
            Dictionary<string, object> ht = new Dictionary<string, object>();
            foreach (string name in names)
            {
                string value;
                if (MetaData.TryGetValue(name, out value))
                    ht[name] = value;
            }
            return Encode(ht);
        }

        public static void ShowToast(string text)
        {
            Toasts.Add(text);
            Debug.Log("[Toast] " + text);
        }

        public static void RestartApplication()
        {
            Debug.Log("[SDK] restart requested");
            Application.Quit();
        }

        private static async Task<string> IssueSession(string uid)
        {
            Dictionary<string, object> ht = new Dictionary<string, object>();
            try
            {
                string url = Environment.GetEnvironmentVariable("EF_SERVER_URL").TrimEnd('/') + "/sdk/login";
                HttpResponseMessage res = await s_Http.PostAsync(url, new FormUrlEncodedContent(new Dictionary<string, string> { { "uid", uid } }));
                res.EnsureSuccessStatusCode();
                ht["err"] = 0;
                ht["uid"] = uid;
                ht["sess"] = await res.Content.ReadAsStringAsync();
            }
            catch (Exception e)
            {
                Debug.LogWarning("[SDK] sign-in failed: " + e.Message);
                ht["err"] = 1;
            }
            return Encode(ht);
        }

        private static string Encode(Dictionary<string, object> ht)
        {
            return JsonSerializer.Serialize(ht);
        }

        private class PendingAnswer
        {
            public string method;
            public Task<string> data;
            public int frame;
        }

        private static void Answer(string method, Task<string> data)
        {
            GameObject go = GameObject.Find("/_SDKProxy3_Java");
            if (go == null)
            {
                go = new GameObject("_SDKProxy3_Java");
                GameObject.DontDestroyOnLoad(go);
            }
            JavaThread thread = go.GetComponent<JavaThread>();
            if (thread == null)
                thread = go.AddComponent<JavaThread>();
            thread.pending.Add(new PendingAnswer { method = method, data = data, frame = Time.frameCount });
        }

        // Delivers the answers from Update on the next frame, so none arrives inside the call that asked.
        private class JavaThread : MonoBehaviour
        {
            public readonly List<PendingAnswer> pending = new List<PendingAnswer>();

            private void Update()
            {
                for (int i = 0; i < pending.Count; i++)
                {
                    if (pending[i].frame == Time.frameCount)
                        continue;
                    PendingAnswer answer = pending[i];
                    // the next frame waits for the platform's HTTP, so the answer always comes one frame later and runs repeat
                    answer.data.Wait();
                    pending.RemoveAt(i--);
                    GameObject proxy = GameObject.Find("/_SDKProxy3");
                    if (proxy != null)
                        proxy.SendMessage(answer.method, answer.data.Result, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
}
