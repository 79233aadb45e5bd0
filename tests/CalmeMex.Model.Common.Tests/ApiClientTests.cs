using System;
using System.Threading.Tasks;
using CalmeMex.Model.Common.WebClient;
using CalmeMex.Tests.Shared;
using Newtonsoft.Json;
using NUnit.Framework;

namespace CalmeMex.Model.Common.Tests
{
    public class ApiClientTests
    {
        public class Echo
        {
            public string Method { get; set; }
            public string Body { get; set; }
        }

        [Test]
        public async Task EachVerbReachesTheServerAndItsAnswerComesBackTyped()
        {
            using (var server = new LoopbackServer((request, body) => (200, JsonConvert.SerializeObject(new Echo { Method = request.HttpMethod, Body = body }))))
            {
                var client = new ApiClient<Echo>(server.Uri);

                Assert.AreEqual("GET", (await client.GetAsync("api/Ping/Ping")).Method);
                Echo posted = await client.PostAsync("api/things", new { Name = "x" });
                Assert.AreEqual("POST", posted.Method);
                Assert.AreEqual("{\"Name\":\"x\"}", posted.Body);
                Assert.AreEqual("FETCH", (await client.FetchAsync("api/things", new { Id = 1 })).Method);
                Assert.AreEqual("SEARCH", (await client.SearchAsync("api/things", new { Id = 1 })).Method);
            }
        }

        [Test]
        public void NoServerIsAWebException()
        {
            var client = new ApiClient<Echo>(new Uri($"http://127.0.0.1:{LoopbackServer.FreePort()}/"));

            Assert.ThrowsAsync<MimevelWebException>(() => client.GetAsync("api/Ping/Ping"));
        }
    }
}
