using ProyectoFinalAPI.Models.Models;
using ProyectoFinalAPI.Models.UpdateDB;

namespace ProyectoFinalAPI.Services.Repositories
{
    public class SubjectRepo : Repo<Subject>
    {
        public SubjectRepo(ProyectoFinalContext db) : base(db)
        {
        }
    }
}
