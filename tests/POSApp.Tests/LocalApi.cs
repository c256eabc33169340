using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace POSApp.Tests
{
    /// <summary>
    /// A stand-in for the POS API on this machine, at the EndPoint of the test configuration: it
    /// answers every request with one status and body, and keeps what the last request sent.
    /// </summary>
    public sealed class LocalApi : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public LocalApi(string answer, HttpStatusCode status = HttpStatusCode.OK)
        {
            listener.Prefixes.Add(ConfigurationManager.AppSettings["EndPoint"]);
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (HttpListenerException) { return; }
                    catch (ObjectDisposedException) { return; }
                    Method = context.Request.HttpMethod;
                    Path = context.Request.Url.AbsolutePath;
                    Query = context.Request.QueryString;
                    Headers = context.Request.Headers;
                    using (var reader = new StreamReader(context.Request.InputStream))
                        Body = reader.ReadToEnd();
                    byte[] bytes = Encoding.UTF8.GetBytes(answer);
                    context.Response.StatusCode = (int)status;
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            });
        }

        public string Method { get; private set; }
        public string Path { get; private set; }
        public NameValueCollection Query { get; private set; }
        public NameValueCollection Headers { get; private set; }
        public string Body { get; private set; }

        /// <summary>
        /// Starts a call that answers through a callback and waits for the callback's value.
        /// </summary>
        public static T Call<T>(Action<Action<T>> start)
        {
            var done = new TaskCompletionSource<T>();
            start(value => done.TrySetResult(value));
            if (!done.Task.Wait(TimeSpan.FromSeconds(20)))
                throw new TimeoutException("the callback was not called");
            return done.Task.Result;
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
