/*
 * Issues a token: the single POST /Login action passes the body's username and password to
 * IAuth.getToken and returns its result. The class carries no [Authorize], so callers reach it
 * without a token. Any exception is logged and sent back as 400.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using ProyectoFinalAPI.Models.ViewModels;
using ProyectoFinalAPI.Services.Interfaces;
using ProyectoFinalAPI.Services.Logger;
using System;
using System.Threading.Tasks;

namespace ProyectoFinalAPI.Controllers
{
    [ApiController]
    [Route("[controller]")]
    public class LoginController : Controller
    {
        private readonly IAuth _db;

        public LoginController(IAuth db)
        {
            _db = db;
        }
        [HttpPost]
        public async Task<IActionResult> Login([FromBody] Login login)
        {
            try
            {
                var res = await _db.getToken(login.username, login.password);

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
