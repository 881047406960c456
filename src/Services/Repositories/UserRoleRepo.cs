using System.Collections.Generic;
using System.Threading.Tasks;
using ProyectoFinalAPI.Models.Models;
using ProyectoFinalAPI.Models.UpdateDB;

namespace ProyectoFinalAPI.Services.Repositories
{
    public class UserRoleRepo : Repo<UserRole>
    {
        public UserRoleRepo(ProyectoFinalContext db) : base(db)
        {
        }

        public Task<List<UserRole>> getAllUserRole()
        {
            return getAll();
        }

        public Task<UserRole> getUserRoleByID(int id)
        {
            return getByID(id);
        }
    }
}
