/*
 * Tests MJAPIHelper against a local HttpListener that answers every request with the JSON held in
 * answer and records the request's path, token header and body. A small subclass binds the helper
 * to the listener's address with a fixed token. Post sends one call through it and ticks engine
 * frames until its callback fires. The tests cover code zero, another code, code 401 and when the
 * token header goes out. StorageHelperTests point the app's data path at a fresh temporary folder,
 * then save and read a model.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Lanvafen.Http;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using Xunit;

namespace Lanvafen.Tests
{
    // The engine's frames and HTTPEvents are static, so these tests don't run beside other engine tests.
    [Collection("Engine")]
    public class MJAPIHelperTests : IDisposable
    {
        class Api : MJAPIHelper
        {
            public Api(string url, string token)
            {
                // Every request goes to the listener's root; the token set here is the one the
                // last test expects in the header.
                Bind(url, "key", "device");
                accessToken = token;
            }
        }

        readonly HttpListener listener = new HttpListener();
        readonly string url;
        string answer;
        string path, token, body;

        public MJAPIHelperTests()
        {
            // Port 0 makes the system pick a free port; the probe is stopped at once so the
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(url);
            listener.Start();
            // Serving runs in the background for the test's life; Dispose closes the listener,
            // which makes the pending GetContextAsync throw and so ends the loop.
            Task.Run(Serve);
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); } catch (Exception) { return; }
                // These are written before the response goes out, so when the helper's callback
                // fires they describe that request; the next request overwrites them.
                path = context.Request.Url.AbsolutePath;
                token = context.Request.Headers["token"];
                using (var reader = new StreamReader(context.Request.InputStream)) body = reader.ReadToEnd();
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        // Posts and runs frames until the callback fires.
        (T data, HTTPStatus status) Post<T>(string name, bool needAuth, string keys, params object[] values)
        {
            var api = new Api(url, "tok-1");
            bool done = false;
            T data = default(T);
            // The callback replaces this status; Assert.True(done) below fails the test if the
            // callback never ran.
            HTTPStatus status = HTTPStatus.Abort;
            api.Post<T>(api.GetUrl("Api/" + name), (d, s) => { data = d; status = s; done = true; }, needAuth, api.ConvertToDic(keys, values));
            // At most 500 frames of 0.02 s, 10 s of engine time, with a 5 ms sleep each so real
            // time passes for the request too: about 2.5 s of sleeping in all.
            for (int i = 0; i < 500 && !done; i++)
            {
                Engine.Tick(0.02f);
                Thread.Sleep(5);
            }
            Assert.True(done);
            return (data, status);
        }

        [Fact]
        public void CodeZeroHandsTheParsedDataToTheCallback()
        {
            answer = "{\"code\":0,\"message\":\"\",\"data\":{\"Id\":7,\"Name\":\"Hangzhou\"}}";
            var result = Post<City>("GetLocation", false, "latitude,longitude", "30.25", "120.16");
            Assert.Equal(HTTPStatus.OK, result.status);
            Assert.Equal(7, result.data.Id);
            Assert.Equal("Hangzhou", result.data.Name);
            // GetUrl put the listener's root in front of Api/GetLocation.
            Assert.Equal("/Api/GetLocation", path);
            Assert.Contains("latitude", body);
            Assert.Contains("120.16", body);
        }

        [Fact]
        public void AnotherCodeGoesToErrorHandleWithErrorStatus()
        {
            answer = "{\"code\":3,\"message\":\"no such city\",\"data\":null}";
            string error = null;
            Action<int, string> onError = (code, message) => error = code + ":" + message;
            // HTTPEvents is static, so the handler is removed in finally, even when an assertion
            // fails, to keep it from seeing other tests' calls.
            HTTPEvents.OnErrorEvent += onError;
            try
            {
                var result = Post<City>("GetLocation", false, "latitude,longitude", "0", "0");
                Assert.Equal(HTTPStatus.Error, result.status);
                // The callback still runs on an error, with Error as status and null data.
                Assert.Null(result.data);
                Assert.Equal("3:no such city", error);
            }
            finally
            {
                HTTPEvents.OnErrorEvent -= onError;
            }
        }

        [Fact]
        public void Code401RaisesTheUnauthorisedEvent()
        {
            answer = "{\"code\":401,\"message\":\"unknown token\",\"data\":null}";
            int unauth = 0;
            Action<int, string> onUnAuth = (code, message) => unauth = code;
            HTTPEvents.OnUnAuthEvent += onUnAuth;
            try
            {
                Assert.Equal(HTTPStatus.Error, Post<Empty>("GetUserInfo", true, null).status);
                Assert.Equal(401, unauth);
            }
            finally
            {
                HTTPEvents.OnUnAuthEvent -= onUnAuth;
            }
        }

        [Fact]
        public void TheTokenIsSentOnlyWhenTheEndpointAsksForIt()
        {
            answer = "{\"code\":0,\"message\":\"\",\"data\":{}}";
            Post<Empty>("GetUserInfo", true, null);
            Assert.Equal("tok-1", token);
            Post<Empty>("GetCitys", false, null);
            // The second request overwrote token, and with no such header the listener's
            // Headers["token"] gives null.
            Assert.Null(token);
        }
    }

    [Collection("Engine")]
    public class StorageHelperTests
    {
        public StorageHelperTests()
        {
            // xUnit builds a new instance for each test, so each test saves and reads in its own
            // empty folder.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "storage-" + Guid.NewGuid().ToString("N"));
        }

        [Fact]
        public void ASavedModelReadsBack()
        {
            StorageHelper.Save(new City { Id = 12, Name = "Suzhou" }, "city");
            City city = StorageHelper.Read<City>("city");
            Assert.Equal(12, city.Id);
            Assert.Equal("Suzhou", city.Name);
        }

        [Fact]
        public void ANameNeverSavedReadsAsANewObjectOrTheGivenDefault()
        {
            City city = StorageHelper.Read<City>("never");
            Assert.NotNull(city);
            Assert.Null(city.Name);
            // When a default is given, that default comes back instead of a new object.
            Assert.Null(StorageHelper.Read<CategoryConfig>("never", null));
        }
    }
}
