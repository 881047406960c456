using ProyectoFinalAPI.Models.Models;
using ProyectoFinalAPI.Models.UpdateDB;

namespace ProyectoFinalAPI.Services.Repositories
{
    public class InstitutionRepo : Repo<Institution>
    {
        public InstitutionRepo(ProyectoFinalContext db) : base(db)
        {
        }
    }
}
