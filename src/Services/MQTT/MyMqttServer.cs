using System;
using System.Threading.Tasks;
using MQTTnet;
using ProyectoFinalAPI.Services.Logger;

namespace ProyectoFinalAPI.Services.MQTT
{
    public class MyMqttServer
    {
        // Publishes one message; MQTT_HOST, when set, takes the place of the host the caller names.
        // Every caller has saved its change already, so a failed publish is logged, not thrown.
        public async Task Run(string topic, string payload, int port, string host)
        {
            try
            {
                using var client = new MqttClientFactory().CreateMqttClient();
                var options = new MqttClientOptionsBuilder()
                    .WithTcpServer(Environment.GetEnvironmentVariable("MQTT_HOST") ?? host, port)
                    .Build();
                await client.ConnectAsync(options);
                await client.PublishStringAsync(topic, payload);
                await client.DisconnectAsync();
            }
            catch (Exception ex)
            {
                new Log().Error(ex);
            }
        }
    }
}
