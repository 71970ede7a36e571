// Stands in for UnityEngine.WWW: real HTTP through HttpClient (file:// read from disk), done on a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();

        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        readonly Task m_Task;
        readonly int m_Frame;
        byte[] m_Bytes = new byte[0];
        string m_Error;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_Frame = Time.frameCount;
            m_Task = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)
                ? Task.Run(() => ReadFile(url))
                : Send(url, postData, headers);
        }

        void ReadFile(string url)
        {
            string path = Uri.UnescapeDataString(url.Substring(7));
            while (path.StartsWith("//")) path = path.Substring(1);
            if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
            try { m_Bytes = File.ReadAllBytes(path); }
            catch (Exception) { m_Error = "Couldn't open file " + path; }
        }

        async Task Send(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
                if (postData != null) request.Content = new ByteArrayContent(postData);
                if (headers != null)
                    foreach (KeyValuePair<string, string> h in headers)
                    {
                        if (request.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                            request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        else
                            request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                using (HttpResponseMessage response = await client.SendAsync(request, m_Cancel.Token).ConfigureAwait(false))
                {
                    m_Bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_Error = e is TaskCanceledException ? "Request aborted" : "Cannot connect to destination host: " + e.Message;
            }
        }

        public bool isDone { get { return m_Task.IsCompleted && Time.frameCount > m_Frame; } }
        /// <summary>
        /// Unity reports partial progress while the download runs, but this stub only gives 0 until
        /// done and then 1; uploadProgress below behaves the same way.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public float uploadProgress { get { return isDone ? 1f : 0f; } }
        public string error { get { return isDone ? m_Error : null; } }
        public byte[] bytes { get { return isDone ? m_Bytes : new byte[0]; } }

        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public override bool keepWaiting { get { return !isDone; } }

        public void Dispose() { m_Cancel.Cancel(); }
    }

    public class WWWForm
    {
        readonly List<string> m_Names = new List<string>(), m_FileNames = new List<string>(), m_Types = new List<string>();
        readonly List<byte[]> m_Values = new List<byte[]>();
        readonly string m_Boundary = "----" + Guid.NewGuid().ToString("N");
        bool m_Multipart;

        public void AddField(string fieldName, string value)
        {
            m_Names.Add(fieldName); m_Values.Add(Encoding.UTF8.GetBytes(value ?? "")); m_FileNames.Add(null); m_Types.Add(null);
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            m_Multipart = true;
            m_Names.Add(fieldName); m_Values.Add(contents); m_FileNames.Add(fileName ?? "file.dat"); m_Types.Add(mimeType ?? "application/octet-stream");
        }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string>
                {
                    { "Content-Type", m_Multipart ? "multipart/form-data; boundary=" + m_Boundary : "application/x-www-form-urlencoded" }
                };
            }
        }

        public byte[] data
        {
            get
            {
                MemoryStream ms = new MemoryStream();
                for (int i = 0; i < m_Names.Count; i++)
                {
                    if (!m_Multipart)
                    {
                        string pair = (i > 0 ? "&" : "") + Uri.EscapeDataString(m_Names[i]) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(m_Values[i]));
                        Write(ms, pair);
                        continue;
                    }
                    Write(ms, "--" + m_Boundary + "\r\nContent-Disposition: form-data; name=\"" + m_Names[i] + "\"");
                    if (m_FileNames[i] != null) Write(ms, "; filename=\"" + m_FileNames[i] + "\"\r\nContent-Type: " + m_Types[i]);
                    else Write(ms, "\r\nContent-Type: text/plain; charset=\"utf-8\"");
                    Write(ms, "\r\n\r\n");
                    ms.Write(m_Values[i], 0, m_Values[i].Length);
                    Write(ms, "\r\n");
                }
                if (m_Multipart) Write(ms, "--" + m_Boundary + "--\r\n");
                return ms.ToArray();
            }
        }

        static void Write(MemoryStream ms, string s)
        {
            byte[] b = Encoding.UTF8.GetBytes(s);
            ms.Write(b, 0, b.Length);
        }
    }
}
