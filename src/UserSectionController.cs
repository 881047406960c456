/*
 * Exposes HTTP endpoints for user-section records and mirrors each write to MQTT. Every action
 * delegates to the injected UserSectionRepo. Create, update and delete first change the stored
 * data, then ask MyMqttTopic for a topic and payload, and publish them through a new MyMqttServer.
 * Any exception is logged and returned as 400 with its message. Because storage comes before
 * publishing, a failed publish still leaves the change saved but reports 400.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using ProyectoFinalAPI.Services.Common;
using ProyectoFinalAPI.Services.Logger;
using ProyectoFinalAPI.Services.MQTT;
using ProyectoFinalAPI.Services.Repositories;

namespace ProyectoFinalAPI.Controllers
{
    [ApiController]
    [Route("[controller]")]
    [Authorize]
    public class UserSectionController : Controller
    {
        private readonly UserSectionRepo _db;
        private readonly MyMqttTopic _topic;

        public UserSectionController(UserSectionRepo db, MyMqttTopic topic)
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
            catch (Exception e)
            {
                new Log().Error(e);
                return BadRequest(e.Message);
            }
        }

        /// <summary>
        /// The "~/" prefix ignores the controller route, so this answers at /GetAllUserSections
        /// rather than /UserSection/... It has no AllowAnonymous, so unlike the other reads it
        /// requires authorization.
        /// </summary>
        [HttpGet("~/GetAllUserSections")]
        public async Task<IActionResult> GetAllUserSections()
        {
            try
            {
                var res = await _db.getAllUserSections();
                return Ok(res);
            }
            catch (Exception e)
            {
                new Log().Error(e);
                return BadRequest(e.Message);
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
            catch (Exception e)
            {
                new Log().Error(e);
                return BadRequest(e.Message);
            }
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody] Models.Models.UserSection sectionDetail)
        {
            try
            {
                var res = await _db.create(sectionDetail);
                // The returned DictionaryOwn carries the topic in Key and the message object in
                // Value. The method string tells the topic service which operation happened.
                DictionaryOwn dictionaryOwn = await _topic.getTopicBySectionId(sectionDetail.SectionId, "POST", sectionDetail);
                MyMqttServer mqttServer = new MyMqttServer();
                // Publishes Value as JSON to topic Key on host test.mosquitto.org, port 1883, and
                // waits for it to finish before replying.
                await mqttServer.Run(dictionaryOwn.Key, JsonConvert.SerializeObject(dictionaryOwn.Value), 1883, "test.mosquitto.org");
                return Ok(res);
            }
            catch (Exception e)
            {
                new Log().Error(e);
                return BadRequest(e.Message);
            }
        }

        [HttpPut]
        public async Task<IActionResult> Put([FromBody] Models.Models.UserSection sectionDetail)
        {
            try
            {
                var res = await _db.update(sectionDetail);
                DictionaryOwn dictionaryOwn = await _topic.getTopicBySectionId(sectionDetail.SectionId, "PUT", sectionDetail);
                MyMqttServer mqttServer = new MyMqttServer();
                await mqttServer.Run(dictionaryOwn.Key, JsonConvert.SerializeObject(dictionaryOwn.Value), 1883, "test.mosquitto.org");
                return Ok(res);
            }
            catch (Exception e)
            {
                new Log().Error(e);
                return BadRequest(e.Message);
            }
        }

        [HttpDelete("{id}")]
        public async Task<IActionResult> Delete([FromRoute] int id)
        {
            try
            {
                var res = await _db.delete(id);
                // Only the id is passed here, so the delete message is built without the request
                // body that POST and PUT supply.
                DictionaryOwn dictionaryOwn = await _topic.getDeleteTopicById(id);
                MyMqttServer mqttServer = new MyMqttServer();
                
                await mqttServer.Run(dictionaryOwn.Key, JsonConvert.SerializeObject(dictionaryOwn.Value), 1883, "test.mosquitto.org");
                return Ok(res);
            }
            catch (Exception e)
            {
                new Log().Error(e);
                return BadRequest(e.Message);
            }
        }
    }
}
