/*
 * Provides create, read, update and delete endpoints for section topic records under
 * /SectionTopic. Each is a thin pass-through to SectionTopicRepo whose result is returned as 200
 * OK. Unlike the role and section header controllers, no write here publishes anything over MQTT.
 * Reads accept anonymous callers and writes need authentication. Exceptions are logged and
 * returned as 400 with their message.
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

namespace ProyectoFinalAPI.Controllers
{
    [Authorize]
    [ApiController]
    [Route("[controller]")]
    public class SectionTopicController : Controller
    {
        /// <summary>
        /// Injected through the constructor and shared by every action.
        /// </summary>
        private readonly SectionTopicRepo _db;

        public SectionTopicController(SectionTopicRepo db)
        {
            _db = db;
        }

        /// <summary>
        /// Anonymous access overrides the class-level [Authorize] for listing.
        /// </summary>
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

        /// <summary>
        /// A non-integer id fails binding, and [ApiController] replies 400 without entering the
        /// method.
        /// </summary>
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
        public async Task<IActionResult> Post([FromBody] ProyectoFinalAPI.Models.Models.SectionTopic sectionTopic)
        {
            try
            {
                var res = await _db.create(sectionTopic);

                return Ok(res);
            }
            catch (Exception ex)
            {
                new Log().Error(ex);
                return BadRequest(ex.Message);
            }
        }

        /// <summary>
        /// The route takes no id, so the record to update is identified from the JSON body.
        /// </summary>
        [HttpPut]
        public async Task<IActionResult> Put([FromBody] ProyectoFinalAPI.Models.Models.SectionTopic sectionTopic)
        {
            try
            {
                var res = await _db.update(sectionTopic);

                return Ok(res);
            }
            catch (Exception ex)
            {
                new Log().Error(ex);
                return BadRequest(ex.Message);
            }
        }

        /// <summary>
        /// The id comes from the path, e.g. DELETE /SectionTopic/3 passes 3 to the repository's
        /// delete.
        /// </summary>
        [HttpDelete("{id}")]
        public async Task<IActionResult> Delete([FromRoute] int id)
        {
            try
            {
                var res = await _db.delete(id);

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
