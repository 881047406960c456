using System.Collections.Generic;
using System.Threading.Tasks;
using ProyectoFinalAPI.Models.Models;
using ProyectoFinalAPI.Models.UpdateDB;

namespace ProyectoFinalAPI.Services.Repositories
{
    public class UserInstitutionRepo : Repo<UserInstitution>
    {
        public UserInstitutionRepo(ProyectoFinalContext db) : base(db)
        {
        }

        public Task<List<UserInstitution>> getAllUserInstitution()
        {
            return getAll();
        }

        public Task<UserInstitution> getUserInstitutionByID(int id)
        {
            return getByID(id);
        }
    }
}
