/*
 * Offers create, read, update and delete for stored log entries under /Log via LogRepo. Unlike the
 * sibling controllers, no action is marked [AllowAnonymous], so every request, reads included,
 * needs an authenticated user. Failures are written through the error logger and returned as 400
 * with the exception message.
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
    public class LogController : Controller
    {
        /// <summary>
        /// Injected repository shared by all five actions.
        /// </summary>
        private readonly LogRepo _db;

        public LogController(LogRepo db)
        {
            _db = db;
        }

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
        /// A non-numeric id fails int binding and gets an automatic 400 from [ApiController].
        /// </summary>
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
        /// The body type is named in full because the short name Log in the catch blocks refers to
        /// the error-logging class, not to this model.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> Post([FromBody] ProyectoFinalAPI.Models.Models.Log log)
        {
            try
            {
                var res = await _db.create(log);

                return Ok(res);
            }
            catch (Exception ex)
            {
                new Log().Error(ex);
                return BadRequest(ex.Message);
            }
        }

        [HttpPut]
        public async Task<IActionResult> Put([FromBody] ProyectoFinalAPI.Models.Models.Log log)
        {
            try
            {
                var res = await _db.update(log);

                return Ok(res);
            }
            catch (Exception ex)
            {
                new Log().Error(ex);
                return BadRequest(ex.Message);
            }
        }

        /// <summary>
        /// The id is taken from the route, and the repository result is returned unchanged in the
        /// 200 response.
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
