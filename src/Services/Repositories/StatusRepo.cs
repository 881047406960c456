using ProyectoFinalAPI.Models.Models;
using ProyectoFinalAPI.Models.UpdateDB;

namespace ProyectoFinalAPI.Services.Repositories
{
    public class StatusRepo : Repo<Status>
    {
        public StatusRepo(ProyectoFinalContext db) : base(db)
        {
        }
    }
}
