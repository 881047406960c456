using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using MQTTnet;
using MQTTnet.Server;
using Xunit;

namespace ProyectoFinalAPI.Tests
{
    // The API as Program starts it, on a temporary database, with an in-process broker on 127.0.0.1:1883
    // that records what is published; Client carries the token of a signed-in user.
    public class ApiFixture : WebApplicationFactory<Program>, IAsyncLifetime
    {
        private readonly string _dbPath = Path.Combine(Path.GetTempPath(), $"proyectofinal-{Guid.NewGuid()}.db");
        private readonly ConcurrentQueue<(string Topic, string Payload)> _published = new();
        private MqttServer _broker;

        public HttpClient Client { get; private set; }

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            builder.UseSetting("ConnectionStrings:Default", $"Data Source={_dbPath}");
        }

        public async Task InitializeAsync()
        {
            Environment.SetEnvironmentVariable("MQTT_HOST", "127.0.0.1");
            var factory = new MqttServerFactory();
            var options = factory.CreateServerOptionsBuilder().WithDefaultEndpoint()
                .WithDefaultEndpointBoundIPAddress(IPAddress.Loopback).WithDefaultEndpointPort(1883).Build();
            _broker = factory.CreateMqttServer(options);
            _broker.InterceptingPublishAsync += e =>
            {
                _published.Enqueue((e.ApplicationMessage.Topic, e.ApplicationMessage.ConvertPayloadToString()));
                return Task.CompletedTask;
            };
            await _broker.StartAsync();

            Client = CreateClient();
            await Call(HttpMethod.Post, "/User", new { username = "admin", password = "pw" });
            var token = await Call(HttpMethod.Post, "/Login", new { username = "admin", password = "pw" });
            Client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }

        async Task IAsyncLifetime.DisposeAsync()
        {
            await _broker.StopAsync();
            _broker.Dispose();
            await DisposeAsync();
            File.Delete(_dbPath);
        }

        // Sends a request, checks its status and returns the body.
        public async Task<string> Call(HttpMethod method, string url, object body = null,
            HttpStatusCode expected = HttpStatusCode.OK, HttpClient client = null)
        {
            var request = new HttpRequestMessage(method, url) { Content = body == null ? null : JsonContent.Create(body) };
            var response = await (client ?? Client).SendAsync(request);
            var text = await response.Content.ReadAsStringAsync();
            Assert.True(response.StatusCode == expected, $"{method} {url}: {(int)response.StatusCode} {text}");
            return text;
        }

        // The payload last published under the topic, waiting for it up to five seconds.
        public string Published(string topic)
        {
            for (var i = 0; i < 50; i++, Thread.Sleep(100))
            {
                var found = _published.LastOrDefault(m => m.Topic == topic);
                if (found.Topic != null)
                {
                    return found.Payload;
                }
            }
            throw new Xunit.Sdk.XunitException($"nothing was published under {topic}");
        }
    }
}
