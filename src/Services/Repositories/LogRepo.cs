using ProyectoFinalAPI.Models.Models;
using ProyectoFinalAPI.Models.UpdateDB;

namespace ProyectoFinalAPI.Services.Repositories
{
    public class LogRepo : Repo<Log>
    {
        public LogRepo(ProyectoFinalContext db) : base(db)
        {
        }
    }
}
