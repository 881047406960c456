/*
 * Serves CRUD endpoints for Subject records at /Subject through SubjectRepo. The GET actions allow
 * anonymous access, and every other action needs an authenticated caller. POST, PUT and DELETE
 * each persist the change first, then turn it into topic/payload entries through MyMqttTopic and
 * push them over MQTT one by one. Any exception is logged and answered with 400 and the exception
 * message.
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
    /// Class-level requirement. The two GET actions override it with AllowAnonymous.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("[controller]")]
    public class SubjectController : Controller
    {
        /// <summary>
        /// Data access for Subject records used by every action.
        /// </summary>
        private readonly Services.Repositories.SubjectRepo _db;
        /// <summary>
        /// Produces the topic/payload entries that the write actions publish.
        /// </summary>
        private readonly MyMqttTopic _topic;

        public SubjectController(Services.Repositories.SubjectRepo db, MyMqttTopic topic)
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
                // A single catch covers both the repository call and the publishing steps in every
                // action of this controller.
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
        public async Task<IActionResult> Post([FromBody] Subject subject)
        {
            try
            {
                // Stored before anything is published. A later publish failure leaves the record
                // saved while the response is a 400.
                var  result=await _db.create(subject);
                // The verb passed here ("POST", "PUT" or "DELETE") is the only thing that differs
                // between the three write paths' calls.
                var  topics=await _topic.createTopicForEntity<Subject>(subject,"POST");
                var  mqtt=new MyMqttServer();
                foreach(var  topicForEntity in topics)
                {
                  // Each payload is serialized with Newtonsoft.Json and sent to port 1883 of the
                  // named host, awaited in order.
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
        public async Task<IActionResult> Put([FromBody] Subject subject)
        {
            try
            {
                var  result=await _db.update(subject);
                var  topics=await _topic.createTopicForEntity<Subject>(subject,"PUT");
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
                
                // Uses the id-only variant because the deleted Subject object is not available
                // here.
                var  topics=await _topic.createDeleteTopicForEntity<Subject>(id,"DELETE");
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
