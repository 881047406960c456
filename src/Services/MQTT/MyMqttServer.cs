using System;
using System.Threading.Tasks;
using MQTTnet;

namespace ProyectoFinalAPI.Services.MQTT
{
    public class MyMqttServer
    {
        // Publishes one message; MQTT_HOST, when set, takes the place of the host the caller names.
        public async Task Run(string topic, string payload, int port, string host)
        {
            using var client = new MqttClientFactory().CreateMqttClient();
            var options = new MqttClientOptionsBuilder()
                .WithTcpServer(Environment.GetEnvironmentVariable("MQTT_HOST") ?? host, port)
                .Build();
            await client.ConnectAsync(options);
            await client.PublishStringAsync(topic, payload);
            await client.DisconnectAsync();
        }
    }
}
