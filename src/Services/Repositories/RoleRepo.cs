using ProyectoFinalAPI.Models.Models;
using ProyectoFinalAPI.Models.UpdateDB;

namespace ProyectoFinalAPI.Services.Repositories
{
    public class RoleRepo : Repo<Role>
    {
        public RoleRepo(ProyectoFinalContext db) : base(db)
        {
        }
    }
}
