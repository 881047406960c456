using ProyectoFinalAPI.Models.Models;
using ProyectoFinalAPI.Models.UpdateDB;

namespace ProyectoFinalAPI.Services.Repositories
{
    public class PiServerRepo : Repo<PiServer>
    {
        public PiServerRepo(ProyectoFinalContext db) : base(db)
        {
        }
    }
}
