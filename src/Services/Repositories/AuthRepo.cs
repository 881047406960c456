using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;
using ProyectoFinalAPI.Models.UpdateDB;
using ProyectoFinalAPI.Services.Interfaces;

namespace ProyectoFinalAPI.Services.Repositories
{
    public class AuthRepo : IAuth
    {
        private readonly ProyectoFinalContext _db;
        private readonly IConfiguration _config;

        public AuthRepo(ProyectoFinalContext db, IConfiguration config)
        {
            _db = db;
            _config = config;
        }

        public async Task<string> getToken(string username, string password)
        {
            var user = await _db.User.FirstOrDefaultAsync(u => u.Username == username && u.Password == password)
                ?? throw new Exception("Invalid username or password");
            var key = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(_config["Jwt:Key"]));
            var token = new JwtSecurityToken(
                claims: new[] { new Claim(ClaimTypes.NameIdentifier, user.Id.ToString()), new Claim(ClaimTypes.Name, user.Username) },
                expires: DateTime.UtcNow.AddDays(1),
                signingCredentials: new SigningCredentials(key, SecurityAlgorithms.HmacSha256));
            return new JwtSecurityTokenHandler().WriteToken(token);
        }
    }
}
