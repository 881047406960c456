/*
 * Handles role records under /Role and broadcasts each successful write over MQTT. Create and
 * update ask MyMqttTopic for topic/payload pairs built from the role, and delete asks for pairs
 * built from the id. The pairs are published one after another through a new MyMqttServer. Reads
 * are anonymous and writes need authentication. Any exception from the repository or from
 * publishing is logged and returned as 400.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using ProyectoFinalAPI.Models.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using ProyectoFinalAPI.Services.Interfaces;
using ProyectoFinalAPI.Services.Repositories;
using ProyectoFinalAPI.Services.Logger;
using ProyectoFinalAPI.Services.MQTT;
using ProyectoFinalAPI.Models.UpdateDB;
using Newtonsoft.Json;

namespace ProyectoFinalAPI.Controllers
{
    [Authorize]
    [ApiController]
    [Route("[controller]")]
    public class RoleController : Controller
    {
        private readonly RoleRepo _db;
        /// <summary>
        /// Injected helper whose createTopicForEntity and createDeleteTopicForEntity results decide
        /// what the write actions publish; the read actions never touch it.
        /// </summary>
        private readonly MyMqttTopic _topic;

        public RoleController(RoleRepo db, MyMqttTopic topic)
        {
            _db = db;
            _topic = topic;
        }

        [AllowAnonymous]
        [HttpGet]
        public async Task<IActionResult> Get()
        {
            try
            {
                var res = await _db.getAll();

                return Ok(res);
            }
            catch (Exception ex)
            {
                new Log().Error(ex);
                return BadRequest(ex.Message);
            }
        }

        [AllowAnonymous]
        [HttpGet("{id}")]
        public async Task<IActionResult> Get(int id)
        {
            try
            {
                var res = await _db.getByID(id);

                return Ok(res);
            }
            catch (Exception ex)
            {
                new Log().Error(ex);
                return BadRequest(ex.Message);
            }
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody] ProyectoFinalAPI.Models.Models.Role role)
        {
            try
            {
                var res = await _db.create(role);

                // Runs only after create has returned; the role and the string "POST" are passed
                // in, and the returned entries are read as Key for the topic and Value for the
                // payload.
                var topics = await _topic.createTopicForEntity(role, "POST");


                MyMqttServer mqttServer = new MyMqttServer();
                foreach (var topic in topics)
                {
                    // Each Value is serialized to JSON and sent on its Key with port 1883 and the
                    // broker host given here. The awaits run in sequence, so if one throws, the
                    // later entries are not sent and Ok is never reached.
                    await mqttServer.Run(topic.Key, JsonConvert.SerializeObject(topic.Value), 1883, "test.mosquitto.org");
                }

                return Ok(res);
            }
            catch (Exception ex)
            {
                new Log().Error(ex);
                return BadRequest(ex.Message);
            }
        }

        [HttpPut]
        public async Task<IActionResult> Put([FromBody] ProyectoFinalAPI.Models.Models.Role role)
        {
            try
            {
                var res = await _db.update(role);

                // Same flow as Post, but the string passed with the role is "PUT".
                var topics = await _topic.createTopicForEntity(role, "PUT");

                MyMqttServer mqttServer = new MyMqttServer();
                foreach (var topic in topics)
                {
                    await mqttServer.Run(topic.Key, JsonConvert.SerializeObject(topic.Value), 1883, "test.mosquitto.org");
                }

                return Ok(res);
            }
            catch (Exception ex)
            {
                new Log().Error(ex);
                return BadRequest(ex.Message);
            }
        }

        [HttpDelete("{id}")]
        public async Task<IActionResult> Delete([FromRoute] int id)
        {
            try
            {
                var res = await _db.delete(id);

                // Delete has only the id, so the generic overload is given the Role type
                // explicitly in order to build its entries.
                var topics = await _topic.createDeleteTopicForEntity<ProyectoFinalAPI.Models.Models.Role>(id, "DELETE");

                MyMqttServer mqttServer = new MyMqttServer();
                foreach (var topic in topics)
                {
                    await mqttServer.Run(topic.Key, JsonConvert.SerializeObject(topic.Value), 1883, "test.mosquitto.org");
                }

                return Ok(res);
            }
            catch (Exception ex)
            {
                new Log().Error(ex);
                return BadRequest(ex.Message);
            }
        }
    }
}
