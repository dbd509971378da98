// Stands in for the Unity engine's WWW and WWWForm: real HTTP GET and POST on a background thread,
// file:// read from disk. Host.Frame waits for the requests in flight, so replies come as on an instant network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public class WWW
    {
        readonly string address;
        volatile bool done;
        byte[] data;
        string failure;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers["Content-Type"]) { }

        public WWW(string url, byte[] postData) : this(url, postData, "application/x-www-form-urlencoded") { }

        WWW(string url, byte[] body, string contentType)
        {
            address = url;
            if (url.StartsWith("file://"))
            {
                try { data = File.ReadAllBytes(new Uri(url).LocalPath); }
                catch (Exception e) { failure = e.Message; }
                done = true;
                return;
            }
            Interlocked.Increment(ref Engine.requestsInFlight);
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try { Fetch(body, contentType); }
                catch (Exception e) { failure = e.Message; }
                done = true;
                Interlocked.Decrement(ref Engine.requestsInFlight);
            });
        }

        void Fetch(byte[] body, string contentType)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(address);
            request.Proxy = null;
            request.ServicePoint.ConnectionLimit = 32;
            // Each HTTP request gives up after ten seconds here; Unity's WWW sets no such timeout.
            request.Timeout = 10000;
            request.Method = body == null ? "GET" : "POST";
            if (body != null)
            {
                request.ContentType = contentType;
                using (Stream s = request.GetRequestStream()) s.Write(body, 0, body.Length);
            }
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse()) data = ReadAll(response);
            }
            catch (WebException e)
            {
                HttpWebResponse response = e.Response as HttpWebResponse;
                if (response == null) throw;
                using (response)
                {
                    data = ReadAll(response);
                    failure = (int)response.StatusCode + " " + response.StatusDescription;
                }
            }
        }

        static byte[] ReadAll(WebResponse response)
        {
            using (Stream s = response.GetResponseStream())
            using (MemoryStream m = new MemoryStream())
            {
                s.CopyTo(m);
                return m.ToArray();
            }
        }

        public bool isDone { get { return done; } }

        public string error { get { return done ? failure : null; } }

        public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }

        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }

    }

    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        readonly List<string[]> fileInfo = new List<string[]>();
        readonly List<byte[]> files = new List<byte[]>();
        const string Boundary = "memeda-form-boundary-7d1f2a";

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            fileInfo.Add(new[] { fieldName, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream" });
            files.Add(contents);
        }

        // form-urlencoded with text fields only, multipart/form-data once binary data is added
        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                h["Content-Type"] = files.Count == 0 ? "application/x-www-form-urlencoded" : "multipart/form-data; boundary=" + Boundary;
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                if (files.Count == 0)
                {
                    List<string> pairs = new List<string>();
                    foreach (KeyValuePair<string, string> f in fields) pairs.Add(WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value));
                    return Encoding.UTF8.GetBytes(string.Join("&", pairs.ToArray()));
                }
                MemoryStream m = new MemoryStream();
                foreach (KeyValuePair<string, string> f in fields)
                    Write(m, "--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\nContent-Type: text/plain; charset=\"utf-8\"\r\n\r\n" + f.Value + "\r\n");
                for (int i = 0; i < files.Count; i++)
                {
                    Write(m, "--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + fileInfo[i][0] + "\"; filename=\"" + fileInfo[i][1]
                        + "\"\r\nContent-Type: " + fileInfo[i][2] + "\r\n\r\n");
                    m.Write(files[i], 0, files[i].Length);
                    Write(m, "\r\n");
                }
                Write(m, "--" + Boundary + "--\r\n");
                return m.ToArray();
            }
        }

        static void Write(Stream s, string text)
        {
            byte[] b = Encoding.UTF8.GetBytes(text);
            s.Write(b, 0, b.Length);
        }
    }
}
