using ProyectoFinalAPI.Models.Models;
using ProyectoFinalAPI.Models.UpdateDB;

namespace ProyectoFinalAPI.Services.Repositories
{
    public class SectionTopicRepo : Repo<SectionTopic>
    {
        public SectionTopicRepo(ProyectoFinalContext db) : base(db)
        {
        }
    }
}
