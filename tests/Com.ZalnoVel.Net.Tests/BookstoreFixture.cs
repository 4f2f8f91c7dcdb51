using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Web;
using BookstoreServer;
using Com.ZalnoVel.Net;
using Xunit;

namespace Com.ZalnoVel.Net.Tests
{
    /// <summary>
    /// The bookstore stand-in on a free loopback port, with the proxy setting pointing at it.
    /// </summary>
    public sealed class BookstoreFixture : IDisposable
    {
        private readonly BookstoreService server;

        public BookstoreFixture()
        {
            FilesDir = Directory.CreateTempSubdirectory("bookstore-files-").FullName;
            int port = FreePort();
            server = new BookstoreService(port, FilesDir);
            server.Start();
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
        }

        public string FilesDir { get; }

        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// A system token, then a login of user, as the program does before its calls.
        /// </summary>
        public static async Task LogIn(string user)
        {
            Assert.True(await ApiPool.Instance.GetSystemTokenAndSetStatus());
            HttpRes challenge = await ApiPool.Instance.GetUserChallenge();
            Assert.Equal(0, (await ApiPool.Instance.GetUserToken(user, "secret", (string)challenge.Contents)).Status);
        }

        /// <summary>
        /// The parameters a DeviceHelper call sent to method, as the service echoed them.
        /// </summary>
        public static NameValueCollection Sent(HttpRes res, string method)
        {
            Assert.Equal(0, res.Status);
            string echo = (string)res.Contents;
            Assert.StartsWith(method + "?", echo);
            return HttpUtility.ParseQueryString(echo.Substring(method.Length + 1));
        }

        /// <summary>
        /// A Client reply that the service accepted as a call of method.
        /// </summary>
        public static HttpRes Echo(HttpRes res, string method)
        {
            Assert.True(res.IsOk);
            Assert.Equal(method, res["method"]);
            return res;
        }

        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(FilesDir, true);
        }
    }

    [CollectionDefinition("bookstore")]
    public class BookstoreCollection : ICollectionFixture<BookstoreFixture>
    {
    }
}
