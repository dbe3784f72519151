// Stand-in for the Unity engine's WWW and WWWForm, over HttpClient: a request runs in the background and
// a coroutine that yields it waits until it is done.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IEnumerator, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<(string text, string error)> request;

        public WWW(string url)
        {
            request = Send(new HttpRequestMessage(HttpMethod.Get, url));
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var message = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(postData) };
            message.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
            // A content header such as Content-Type in headers is refused by request headers and
            // silently dropped here, unlike Unity's WWW, which sends it.
            foreach (var header in headers) message.Headers.TryAddWithoutValidation(header.Key, header.Value);
            request = Send(message);
        }

        static async Task<(string, string)> Send(HttpRequestMessage message)
        {
            try
            {
                using var response = await client.SendAsync(message);
                string text = await response.Content.ReadAsStringAsync();
                return (text, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
            }
            catch (Exception e) { return ("", e.Message); }
        }

        public bool isDone => request.IsCompleted;
        public string text => isDone ? request.Result.text : "";
        /// <summary>Null on success, else the status or the failure.</summary>
        public string error => isDone ? request.Result.error : null;

        public object Current => null;
        public bool MoveNext() => !isDone;
        public void Reset() { }
        public void Dispose() { }
    }

    public class WWWForm
    {
        readonly List<string> fields = new List<string>();

        public void AddField(string fieldName, string value) { fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        /// <summary>The form as an application/x-www-form-urlencoded body.</summary>
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields));
    }
}
