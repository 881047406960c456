/*
 * Manages section headers under /SectionHeader. It also answers three root-level lookups: sections
 * by user, sections by institution and students by section. Writes go through SectionHeaderRepo
 * and are then announced over MQTT. Create and update publish the received section header on a
 * topic built from its institution id and the operation, while delete asks MyMqttTopic for one
 * topic/payload pair from the section id. Most reads are anonymous, but the student lookup and all
 * writes need authentication. Every failure is logged and answered with 400 and the exception
 * message.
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
    public class SectionHeaderController : Controller
    {
        private readonly SectionHeaderRepo _db;
        /// <summary>
        /// Used only by Delete, which has no entity in hand and must get its topic from the section
        /// id.
        /// </summary>
        private readonly MyMqttTopic _topic;

        public SectionHeaderController(SectionHeaderRepo db, MyMqttTopic topic)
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

        /// <summary>
        /// The leading ~/ makes this route ignore the controller's [controller] prefix, so it
        /// answers at /GetSectionsByUser/{userId}, not at
        /// /SectionHeader/GetSectionsByUser/{userId}.
        /// </summary>
        [AllowAnonymous]
        [HttpGet("~/GetSectionsByUser/{userId}")]
        public async Task<IActionResult> GetSectionsByUser(int userId)
        {
            try
            {
                var res = await _db.getSectionsByUser(userId);

                return Ok(res);
            }
            catch (Exception ex)
            {
                new Log().Error(ex);
                return BadRequest(ex.Message);
            }
        }

        /// <summary>
        /// Also a root-level route, /GetSectionsByInstitution/{institutionId}, anonymous like the
        /// user lookup.
        /// </summary>
        [AllowAnonymous]
        [HttpGet("~/GetSectionsByInstitution/{institutionId}")]
        public async Task<IActionResult> GetSectionsByInstitution(int institutionId)
        {
            try
            {
                var res = await _db.getSectionsByInstitution(institutionId);

                return Ok(res);
            }
            catch (Exception ex)
            {
                new Log().Error(ex);
                return BadRequest(ex.Message);
            }
        }

        /// <summary>
        /// This lookup has no [AllowAnonymous], so unlike the other lookups it requires an
        /// authenticated caller.
        /// </summary>
        [HttpGet("~/GetStudentsBySectionId/{sectionId}")]
        public async Task<IActionResult> GetStudentsBySectionId(int sectionId)
        {
            try
            {
                var res = await _db.getStudentsBySectionId(sectionId);

                return Ok(res);
            }
            catch (Exception ex)
            {
                new Log().Error(ex);
                return BadRequest(ex.Message);
            }
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody] ProyectoFinalAPI.Models.Models.SectionHeader sectionHeader)
        {
            try
            {
                var res = await _db.create(sectionHeader);

                MyMqttServer mqttServer = new MyMqttServer();
                // The topic joins the institution id with the entity and operation, e.g.
                // InstitutionId 7 gives "7_SectionHeader_POST". The payload is the incoming
                // sectionHeader serialized after create has run, not res.
                await mqttServer.Run($"{sectionHeader.InstitutionId}_SectionHeader_POST", JsonConvert.SerializeObject(sectionHeader), 1883, "test.mosquitto.org");

                return Ok(res);
            }
            catch (Exception ex)
            {
                new Log().Error(ex);
                return BadRequest(ex.Message);
            }
        }

        [HttpPut]
        public async Task<IActionResult> Put([FromBody] ProyectoFinalAPI.Models.Models.SectionHeader sectionHeader)
        {
            try
            {
                var res = await _db.update(sectionHeader);

                MyMqttServer mqttServer = new MyMqttServer();
                // Same scheme with a PUT suffix, e.g. "7_SectionHeader_PUT", so a listener can
                // tell creations from updates for the same institution.
                await mqttServer.Run($"{sectionHeader.InstitutionId}_SectionHeader_PUT", JsonConvert.SerializeObject(sectionHeader), 1883, "test.mosquitto.org");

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

                // Called after the repository delete. It returns a single key/value pair rather
                // than a collection, so exactly one message is published.
                var dic = await _topic.getDeleteTopicBySectionId(id);

                MyMqttServer mqttServer = new MyMqttServer();
                await mqttServer.Run(dic.Key, JsonConvert.SerializeObject(dic.Value), 1883, "test.mosquitto.org");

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
