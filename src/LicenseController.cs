/*
 * Serves license records under /License through LicenseRepo, looking them up by a string code
 * rather than an integer id. Reads are anonymous and writes need authentication. On creation a
 * random code is filled in when the client sends none. Each action logs any exception and returns
 * 400 with its message.
 */
using ProyectoFinalAPI.Models.ViewModels;
using ProyectoFinalAPI.Services.Interfaces;
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using ProyectoFinalAPI.Services.Repositories;
using ProyectoFinalAPI.Services.Logger;

namespace ProyectoFinalAPI.Controllers
{
    [Authorize]
    [ApiController]
    [Route("[controller]")]
    public class LicenseController : Controller
    {
        private readonly LicenseRepo _db;

        public LicenseController(LicenseRepo db)
        {
            _db = db;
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

        /// <summary>
        /// Matches /License/{code} with any string segment and calls getLicenseByID, not the
        /// getByID used by the other controllers.
        /// </summary>
        [AllowAnonymous]
        [HttpGet("{code}")]
        public async Task<IActionResult> Get(string code)
        {
            try
            {
                var res = await _db.getLicenseByID(code);

                return Ok(res);
            }
            catch (Exception ex)
            {
                new Log().Error(ex);
                return BadRequest(ex.Message);
            }
        }

        [HttpPost]
        public async Task<IActionResult> Post([FromBody] ProyectoFinalAPI.Models.Models.License license)
        {
            try
            {
                //generate a GUID
                if(string.IsNullOrWhiteSpace(license.Code))
                {
                    // A blank Code (null, empty or only whitespace) is replaced with a new GUID in
                    // its default 36-character hyphenated form, e.g.
                    // "3f2504e0-4f89-11d3-9a0c-0305e82c3301". A code supplied by the client is
                    // kept as it is.
                    license.Code = Guid.NewGuid().ToString();
                }
                var res = await _db.create(license);

                return Ok(res);
            }
            catch (Exception ex)
            {
                new Log().Error(ex);
                return BadRequest(ex.Message);
            }
        }

        /// <summary>
        /// Unlike Post, no code is generated here; the body goes to update exactly as received.
        /// </summary>
        [HttpPut]
        public async Task<IActionResult> Put([FromBody] ProyectoFinalAPI.Models.Models.License license)
        {
            try
            {
                var res = await _db.update(license);

                return Ok(res);
            }
            catch (Exception ex)
            {
                new Log().Error(ex);
                return BadRequest(ex.Message);
            }
        }

        /// <summary>
        /// The route value is named id but holds the license code string, which is passed to
        /// deleteLicense.
        /// </summary>
        [HttpDelete("{id}")]
        public async Task<IActionResult> Delete([FromRoute] string id)
        {
            try
            {
                var res = await _db.deleteLicense(id);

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
