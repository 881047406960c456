/*
 * Serves /UserInstitutions endpoints for UserInstitution links through UserInstitutionRepo. Reads
 * allow anonymous access, and writes need authentication. Only POST publishes MQTT messages: after
 * storing the link, it looks up topics for the linked user id and sends each entry. PUT and DELETE
 * just call the repository. Every failure is logged and returned as 400 with the exception
 * message.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using ProyectoFinalAPI.Models.Models;
using Newtonsoft.Json;
using Log = ProyectoFinalAPI.Services.Logger.Log;
using ProyectoFinalAPI.Services.MQTT;
using System;
using System.Threading.Tasks;

namespace ProyectoFinalAPI.Controllers
{
    /// <summary>
    /// GET actions override this with AllowAnonymous. POST, PUT and DELETE require an authenticated
    /// caller.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("[controller]")]
    public class UserInstitutionsController : Controller
    {
        private readonly Services.Repositories.UserInstitutionRepo _db;
        /// <summary>
        /// Used only by Post to find the topics tied to the linked user.
        /// </summary>
        private readonly MyMqttTopic _topic;

        public UserInstitutionsController(Services.Repositories.UserInstitutionRepo db, MyMqttTopic topic)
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
                // Uses the repository's UserInstitution-specific listing method.
                var  result=await _db.getAllUserInstitution();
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
                var  result=await _db.getUserInstitutionByID(id);
                return Ok(result);
            }
            catch (Exception ex)
            {
                new Log().Error(ex);
                return BadRequest(ex.Message);
            }
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody] UserInstitution studentInstitution)
        {
            try
            {
                // The link is saved before publishing, so a failed publish still leaves it stored
                // while the response is 400.
                var  result=await _db.create(studentInstitution);
                // Topics are chosen by the linked user's id, with the verb POST.
                var  topics=await _topic.getTopicByUserId(studentInstitution.UserId,"POST");
                var  mqtt=new MyMqttServer();
                foreach(var  topicForEntity in topics)
                {
                  // Each entry's Value is serialized to JSON and sent to the Key topic on port
                  // 1883 of the given host, one after another.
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
        public async Task<IActionResult> Put([FromBody] UserInstitution studentInstitution)
        {
            try
            {
                // Unlike Post, an update sends no MQTT messages.
                var  result=await _db.update(studentInstitution);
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
                // No MQTT messages are sent after a delete.
                var  result=await _db.delete(id);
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
