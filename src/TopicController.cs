/*
 * Handles Topic records at /Topic through TopicRepo, plus three lookups that list topics filtered
 * by subject, course or section id. All reads allow anonymous access, and writes need
 * authentication. Each write persists first, then publishes MQTT messages built by MyMqttTopic,
 * one awaited send per entry. The field named _topic is that MQTT helper, not a Topic entity.
 * Errors are logged and returned as 400 with the exception message.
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
    /// Applies to every action below that lacks AllowAnonymous, which here means only POST, PUT and
    /// DELETE.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("[controller]")]
    public class TopicController : Controller
    {
        /// <summary>
        /// Repository holding the Topic queries, including the filtered lookups.
        /// </summary>
        private readonly Services.Repositories.TopicRepo _db;
        /// <summary>
        /// MQTT topic builder. The name is unrelated to the Topic model the controller manages.
        /// </summary>
        private readonly MyMqttTopic _topic;
        public TopicController(Services.Repositories.TopicRepo db, MyMqttTopic topic)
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
        /// <summary>
        /// The leading ~/ makes this route absolute, so the endpoint is
        /// /GetTopicsBySubjectId/{subjectId} rather than sitting under /Topic.
        /// </summary>
        [AllowAnonymous]
        [HttpGet("~/GetTopicsBySubjectId/{subjectId}")]
        public async Task<IActionResult> GetTopicsBySubjectId(int subjectId)
        {
            try
            {
                // The subject id is passed straight to the repository, and whatever it returns,
                // including an empty result, is sent with 200.
                var  result=await _db.getTopicsBySubjectId(subjectId);
                return Ok(result);
            }
            catch (Exception ex)
            {
                new Log().Error(ex);
                return BadRequest(ex.Message);
            }
        }
        /// <summary>
        /// Also absolute, giving /GetTopicsByCourseId/{courseId}.
        /// </summary>
        [AllowAnonymous]
        [HttpGet("~/GetTopicsByCourseId/{courseId}")]
        public async Task<IActionResult> GetTopicsByCourseId(int courseId)
        {
            try
            {
                var  result=await _db.getTopicsByCourseId(courseId);
                return Ok(result);
            }
            catch (Exception ex)
            {
                new Log().Error(ex);
                return BadRequest(ex.Message);
            }
        }
        /// <summary>
        /// Absolute route /GetTopicsBySectionId/{sectionId}, following the same pattern as the two
        /// lookups above.
        /// </summary>
        [AllowAnonymous]
        [HttpGet("~/GetTopicsBySectionId/{sectionId}")]
        public async Task<IActionResult> GetTopicsBySectionId(int sectionId)
        {
            try
            {
                var  result=await _db.getTopicsBySectionId(sectionId);
                return Ok(result);
            }
            catch (Exception ex)
            {
                new Log().Error(ex);
                return BadRequest(ex.Message);
            }
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody] Topic topic)
        {
            try
            {
                // Persisted before publishing, so a publish failure leaves the Topic stored while
                // the response is a 400.
                var  result=await _db.create(topic);
                // Entries built from the submitted Topic and the verb POST. Each Key is an MQTT
                // topic and each Value is the payload.
                var  topics=await _topic.createTopicForEntity<Topic>(topic,"POST");
                var  mqtt=new MyMqttServer();
                foreach(var  topicForEntity in topics)
                {
                  // Sends are sequential on port 1883 to the given host. The first failure skips
                  // the remaining entries and falls into the catch.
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
        public async Task<IActionResult> Put([FromBody] Topic topic)
        {
            try
            {
                var  result=await _db.update(topic);
                var  topics=await _topic.createTopicForEntity<Topic>(topic,"PUT");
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
                // After deletion only the id remains, so topics are derived from it with the
                // DELETE verb.
                var  topics=await _topic.createDeleteTopicForEntity<Topic>(id,"DELETE");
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
