/*
 * Exposes create, read, update and delete endpoints for Status records under the /Status route,
 * and hands each request to the injected StatusRepo. Reads are open to anonymous callers, while
 * writes need an authenticated user. After a write succeeds, each handler asks MyMqttTopic for
 * topic/payload entries and publishes every entry through a new MyMqttServer. A failure in any
 * handler is logged and returned as a 400 response whose body is the exception message.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using ProyectoFinalAPI.Models.Models;
using Newtonsoft.Json;
using Log = ProyectoFinalAPI.Services.Logger.Log;
using ProyectoFinalAPI.Services.MQTT;
using System;
using System.Threading.Tasks;

namespace ProyectoFinalAPI.Controllers
{
    /// <summary>
    /// The read actions opt out of this with AllowAnonymous, so only POST, PUT and DELETE require
    /// authentication.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("[controller]")]
    public class StatusController : Controller
    {
        /// <summary>
        /// Repository that every action in this controller reads from or writes to.
        /// </summary>
        private readonly Services.Repositories.StatusRepo _db;
        /// <summary>
        /// Helper that builds the MQTT topic names and payloads sent after each write.
        /// </summary>
        private readonly MyMqttTopic _topic;

        public StatusController(Services.Repositories.StatusRepo db, MyMqttTopic topic)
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
                var  result=await _db.getAll();
                return Ok(result);
            }
            catch (Exception ex)
            {
                // Covers failures from both the repository and the publishing loop, so either one
                // reaches the client as a 400.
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
                var  result=await _db.getByID(id);
                return Ok(result);
            }
            catch (Exception ex)
            {
                new Log().Error(ex);
                return BadRequest(ex.Message);
            }
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody] Status status)
        {
            try
            {
                // The write is awaited before publishing, so if a publish below throws, the change
                // is already stored but the caller still gets a 400.
                var  result=await _db.create(status);
                // Each entry pairs a topic (Key) with a payload (Value) built from the submitted
                // Status and the verb POST.
                var  topics=await _topic.createTopicForEntity<Status>(status,"POST");
                var  mqtt=new MyMqttServer();
                foreach(var  topicForEntity in topics)
                {
                  // Entries are published one at a time to port 1883 on the given host, with each
                  // Value serialized to JSON first. An exception stops the remaining publishes.
                  await mqtt.Run(topicForEntity.Key,JsonConvert.SerializeObject(topicForEntity.Value),1883,"test.mosquitto.org");
                }
                return Ok(result);
            }
            catch (Exception ex)
            {
                new Log().Error(ex);
                return BadRequest(ex.Message);
            }
        }

        [HttpPut]
        public async Task<IActionResult> Put([FromBody] Status status)
        {
            try
            {
                var  result=await _db.update(status);
                var  topics=await _topic.createTopicForEntity<Status>(status,"PUT");
                var  mqtt=new MyMqttServer();
                foreach(var  topicForEntity in topics)
                {
                  await mqtt.Run(topicForEntity.Key,JsonConvert.SerializeObject(topicForEntity.Value),1883,"test.mosquitto.org");
                }
                return Ok(result);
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
                var  result=await _db.delete(id);
                // After a delete only the id is left, so the delete variant builds its topics from
                // the id rather than from an entity.
                var  topics=await _topic.createDeleteTopicForEntity<Status>(id,"DELETE");
                var  mqtt=new MyMqttServer();
                foreach(var  topicForEntity in topics)
                {
                  await mqtt.Run(topicForEntity.Key,JsonConvert.SerializeObject(topicForEntity.Value),1883,"test.mosquitto.org");
                }
                return Ok(result);
            }
            catch (Exception ex)
            {
                new Log().Error(ex);
                return BadRequest(ex.Message);
            }
        }
    }
}
