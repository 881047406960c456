/*
 * Provides CRUD endpoints for UserRole records at /UserRole by delegating each request to
 * UserRoleRepo. Listing and fetching by id allow anonymous access, and create, update and delete
 * need an authenticated caller. No MQTT messages are published by any action here. Exceptions are
 * logged and returned as 400 with the exception message.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using ProyectoFinalAPI.Models.Models;
using Log = ProyectoFinalAPI.Services.Logger.Log;
using System;
using System.Threading.Tasks;

namespace ProyectoFinalAPI.Controllers
{
    /// <summary>
    /// Enforced for POST, PUT and DELETE. The GET actions opt out with AllowAnonymous.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("[controller]")]
    public class UserRoleController : Controller
    {
        /// <summary>
        /// The only dependency, since this controller publishes no MQTT messages.
        /// </summary>
        private readonly Services.Repositories.UserRoleRepo _db;
        public UserRoleController(Services.Repositories.UserRoleRepo db)
        {
            _db = db;
        }

        [AllowAnonymous]
        [HttpGet]
        public async Task<IActionResult> Get()
        {
            try
            {
                // Uses the repository's UserRole-specific listing method.
                var  result=await _db.getAllUserRole();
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
                // The id is passed through unchanged, and the repository's result is sent with
                // 200.
                var  result=await _db.getUserRoleByID(id);
                return Ok(result);
            }
            catch (Exception ex)
            {
                new Log().Error(ex);
                return BadRequest(ex.Message);
            }
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody] UserRole userRole)
        {
            try
            {
                // The body is handed to the repository as bound from JSON, with no defaults or
                // checks applied in the controller.
                var  result=await _db.create(userRole);
                return Ok(result);
            }
            catch (Exception ex)
            {
                new Log().Error(ex);
                return BadRequest(ex.Message);
            }
        }

        [HttpPut]
        public async Task<IActionResult> Put([FromBody] UserRole userRole)
        {
            try
            {
                var  result=await _db.update(userRole);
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
                // The repository's result for the removed id is sent back with 200. Any exception
                // becomes a 400.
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
