/*
 * Manages User records at /User through UserRepo. Unlike the other controllers, reading users
 * requires authentication, while registration (POST) is open to anonymous callers. POST fills in a
 * default StatusID before creating the user. PUT publishes MQTT messages for topics looked up by
 * the user's id, and DELETE publishes nothing. Exceptions are logged and returned as 400 with
 * their message.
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
    /// With no AllowAnonymous on the GET actions, listing or fetching users needs an authenticated
    /// caller.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("[controller]")]
    public class UserController : Controller
    {
        private readonly Services.Repositories.UserRepo _db;
        /// <summary>
        /// Used only by Put, which looks up topics by user id.
        /// </summary>
        private readonly MyMqttTopic _topic;

        public UserController(Services.Repositories.UserRepo db, MyMqttTopic topic)
        {
            _db = db;
            _topic = topic;
        }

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
        /// Open to anonymous callers so that a new user can be created without already holding
        /// credentials.
        /// </summary>
        [AllowAnonymous]
        [HttpPost]
        public async Task<IActionResult> Post( [FromBody] User user)
        {
            try
            {
                // A request that omits StatusID gets 1. An explicit value, including 0, is kept as
                // sent.
                if(!user.StatusID.HasValue)
                {
                    user.StatusID=1;
                }
              
                // Uses the user-specific create method rather than the generic create seen in the
                // other controllers.
                var  result=await _db.createUser(user);
                return Ok(result);
            }
            catch (Exception ex)
            {
                new Log().Error(ex);
                return BadRequest(ex.Message);
            }
        }

        [HttpPut]
        public async Task<IActionResult> Put([FromBody] User user)
        {
            try
            {

                // The update completes before publishing. If a publish fails, the user is already
                // updated and the caller still receives 400.
                var  result=await _db.updateUser(user);
                // Topics come from the user's id rather than the User object, with the verb PUT.
                var  topics=await _topic.getTopicByUserId(user.Id,"PUT");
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
                // No MQTT messages are sent for a removed user.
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
