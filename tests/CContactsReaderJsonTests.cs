/*
 * Checks the contacts reader against a loopback HttpListener: each test builds a reader aimed at a
 * fresh port, calls a Connect method, then inspects the returned body and the requests recorded in
 * _requests, including credentials and retry counts.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using SELDAREX_Database;
using SELDAREX_Interfaces;
using Xunit;

namespace CalleTo.Tests
{
    public class CContactsReaderJsonTests
    {
        private const string _body = "[{\"name\":\"Ana\"}]";

        /// <summary>
        /// Filled by the listener task in arrival order and cleared by each reading call, so counts
        /// cover only the newest listener.
        /// </summary>
        private readonly List<HttpListenerContext> _requests = new List<HttpListenerContext>();

        [Fact]
        public void PublicSignsInWithTheDecryptedPassword()
        {
            IContactsReaderGeneric reader = reading(AuthenticationSchemes.Basic, n => 200, "ana", "jj8V50ZnybJlegzHW+x9cQ==");

            Assert.Equal(_body, reader.ConnectPublic());
            var identity = (HttpListenerBasicIdentity)_requests[0].User.Identity;
            Assert.Equal("ana", identity.Name);
            Assert.Equal("s3cret pass", identity.Password);
        }

        [Fact]
        public void PrivateSendsNoCredentialsForABlankUsername()
        {
            // The password is not valid Base64, so the call would throw if the reader tried to
            // decrypt it for a blank user name.
            IContactsReaderGeneric reader = reading(AuthenticationSchemes.Anonymous, n => 200, " ", "not Base64");

            Assert.Equal(_body, reader.ConnectPrivate("guid", "ana", "ana@example.org"));
            Assert.All(_requests, request => Assert.Null(request.Request.Headers["Authorization"]));
        }

        [Fact]
        public void TriesFiveTimes()
        {
            // Requests 1 to 4 get 500 and the fifth gets 200, so the body comes back only on the
            // fifth attempt.
            Assert.Equal(_body, reading(AuthenticationSchemes.Anonymous, n => n < 5 ? 500 : 200, null, null).ConnectPublic());
            Assert.Equal(5, _requests.Count);

            // With every answer 500, five failed attempts end in a WebException.
            Assert.Throws<WebException>(() => reading(AuthenticationSchemes.Anonymous, n => 500, null, null).ConnectPublic());
            Assert.Equal(5, _requests.Count);
        }

        /// <summary>
        /// Reads a listener on 127.0.0.1 that answers request n with status(n) and the body.
        /// </summary>
        private IContactsReaderGeneric reading(AuthenticationSchemes schemes, Func<int, int> status, string username, string password)
        {
            // Port 0 makes the system pick a free port, which is released at once so HttpListener
            // can claim it.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string host = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(host);
            listener.AuthenticationSchemes = schemes;
            listener.Start();
            _requests.Clear();
            Task.Run(async () =>
            {
                while (true)
                {
                    var context = await listener.GetContextAsync();
                    _requests.Add(context);
                    // Count after the add is the one-based request number handed to status.
                    context.Response.StatusCode = status(_requests.Count);
                    context.Response.Close(Encoding.UTF8.GetBytes(_body), false);
                }
            });

            IContactsReaderGeneric reader = new CContactsReaderJson();
            reader.SetDirectory(new CDirectory { Host = host, Username = username, Password = password });
            return reader;
        }
    }
}
