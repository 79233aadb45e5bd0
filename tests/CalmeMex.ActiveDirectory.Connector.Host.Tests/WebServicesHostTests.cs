using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using CalmeMex.ActiveDirectory.Connector.Host.Controllers;
using CalmeMex.Logging;
using CalmeMex.Tests.Shared;
using Microsoft.Owin.Hosting;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CalmeMex.ActiveDirectory.Connector.Host.Tests
{
    /// <summary>
    /// The ADC web host as 005 starts it: WebApp.Start&lt;StartupWebServicesHost&gt; on 127.0.0.1, local cache off; its Basic users are
    /// checked with the AD stand-in (stubs/ad-slapd, started here on a free port)
    /// </summary>
    [NonParallelizable]
    public class WebServicesHostTests
    {
        private readonly AdStandIn _adStandIn = new AdStandIn();
        private IDisposable _host;
        private HttpClient _client;

        [OneTimeSetUp]
        public void StartHost()
        {
            _adStandIn.Start();
            var webApp = new Uri("http://127.0.0.1:9/");
            AbstractConfiguredController.SetUp("account-identifier", "api-key-value", "DC=corp,DC=example", "corp.example", "(objectClass=user)",
                Convert.ToBase64String(new byte[48]), 7, null, webApp, null, false, webApp, new NullLogger());
            StartupWebServicesHost.AuthenticationSchemes = AuthenticationSchemes.Basic | AuthenticationSchemes.Anonymous;
            StartupWebServicesHost.RedirectStatus.RedirectUrl = "https://cloud.example/";

            var baseUri = new Uri($"http://127.0.0.1:{FreePort.Next()}/");
            _host = WebApp.Start<StartupWebServicesHost>(baseUri.ToString().TrimEnd('/'));
            _client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = baseUri, Timeout = TimeSpan.FromSeconds(20) };
        }

        [OneTimeTearDown]
        public void StopHost()
        {
            _client?.Dispose();
            _host?.Dispose();
            _adStandIn.Stop();
        }

        [TearDown]
        public void StopRedirecting()
        {
            StartupWebServicesHost.RedirectStatus.Redirect = false;
        }

        [Test]
        public void PingAnswersPongAndCorsIsAllowed()
        {
            var request = new HttpRequestMessage(HttpMethod.Get, "api/Ping/Ping");
            request.Headers.Add("Origin", "https://portal.example");

            using (HttpResponseMessage response = _client.SendAsync(request).Result)
            {
                Assert.AreEqual(HttpStatusCode.OK, response.StatusCode);
                Assert.AreEqual("Pong!", JToken.Parse(response.Content.ReadAsStringAsync().Result).Value<string>());
                Assert.AreEqual("*", string.Join(",", response.Headers.GetValues("Access-Control-Allow-Origin")));
            }

            var preflight = new HttpRequestMessage(HttpMethod.Options, "api/v3/SystemUser/LogIn");
            preflight.Headers.Add("Origin", "https://portal.example");
            preflight.Headers.Add("Access-Control-Request-Method", "FETCH");
            using (HttpResponseMessage response = _client.SendAsync(preflight).Result)
            {
                Assert.AreEqual(HttpStatusCode.OK, response.StatusCode);
                Assert.AreEqual("FETCH", string.Join(",", response.Headers.GetValues("Access-Control-Allow-Methods")));
            }
        }

        [Test]
        public void FetchVerbReachesAnAttributeRoute()
        {
            using (HttpResponseMessage response = Send("FETCH", "api/v3/DataSetInstanceTemplate/GetCompiledSystemExceptions", "{\"Payload\":true}", null))
            {
                Assert.AreEqual(HttpStatusCode.OK, response.StatusCode);
                JObject body = JObject.Parse(response.Content.ReadAsStringAsync().Result);
                Assert.AreEqual(false, body.Value<bool>("Successful"), "the local cache is off, so the controller answers without a payload");
            }
        }

        [Test]
        public void AuthorizedRouteRefusesAnonymousCallers()
        {
            using (HttpResponseMessage response = Send("FETCH", "api/PersonKey/RequestLocalPersonKeyEncryptionKey", "{}", null))
                Assert.AreEqual(HttpStatusCode.Unauthorized, response.StatusCode);

            using (HttpResponseMessage response = _client.GetAsync("api/Test/UserDetails").Result)
                Assert.AreEqual(HttpStatusCode.Unauthorized, response.StatusCode);
        }

        [Test]
        public void AuthorizedRouteAcceptsADomainUserWithHerPasswordOnly()
        {
            var wrong = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("CORP\\alice:secret")));
            using (HttpResponseMessage response = Send("FETCH", "api/PersonKey/RequestLocalPersonKeyEncryptionKey", "{}", wrong))
                Assert.AreEqual(HttpStatusCode.Unauthorized, response.StatusCode);

            var basic = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("CORP\\alice:Alice-Pass1")));
            using (HttpResponseMessage response = Send("FETCH", "api/PersonKey/RequestLocalPersonKeyEncryptionKey", "{}", basic))
            {
                Assert.AreEqual(HttpStatusCode.OK, response.StatusCode);
                Assert.AreEqual(false, JObject.Parse(response.Content.ReadAsStringAsync().Result).Value<bool>("Successful"));
            }
        }

        [Test]
        public void UnroutedPathsFallThroughToSiteFiles()
        {
            using (HttpResponseMessage response = _client.GetAsync("index.html").Result)
            {
                Assert.AreEqual(HttpStatusCode.OK, response.StatusCode);
                Assert.AreEqual("text/html", response.Content.Headers.ContentType.MediaType);
                StringAssert.Contains("AD connector site files", response.Content.ReadAsStringAsync().Result);
            }

            using (HttpResponseMessage response = _client.GetAsync("").Result)
            {
                Assert.AreEqual(HttpStatusCode.OK, response.StatusCode, "the folder's default file");
                StringAssert.Contains("AD connector site files", response.Content.ReadAsStringAsync().Result);
            }

            using (HttpResponseMessage response = _client.GetAsync("missing.html").Result)
                Assert.AreEqual(HttpStatusCode.NotFound, response.StatusCode);
        }

        [Test]
        public void NonApiPathsRedirectWhileTheCloudIsConnected()
        {
            StartupWebServicesHost.RedirectStatus.Redirect = true;

            using (HttpResponseMessage response = _client.GetAsync("index.html").Result)
            {
                Assert.AreEqual(HttpStatusCode.Redirect, response.StatusCode);
                Assert.AreEqual(new Uri("https://cloud.example/"), response.Headers.Location);
            }

            using (HttpResponseMessage response = _client.GetAsync("api/Ping/Ping").Result)
                Assert.AreEqual(HttpStatusCode.OK, response.StatusCode, "/api paths are still served");
        }

        private HttpResponseMessage Send(string method, string path, string json, AuthenticationHeaderValue authorization)
        {
            var request = new HttpRequestMessage(new HttpMethod(method), path) { Content = new StringContent(json, Encoding.UTF8, "application/json") };
            request.Headers.Authorization = authorization;
            return _client.SendAsync(request).Result;
        }
    }
}
