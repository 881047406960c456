using System.Threading.Tasks;
using ProyectoFinalAPI.Models.Models;
using ProyectoFinalAPI.Models.UpdateDB;

namespace ProyectoFinalAPI.Services.Repositories
{
    public class LicenseRepo : Repo<License>
    {
        public LicenseRepo(ProyectoFinalContext db) : base(db)
        {
        }

        public Task<License> getLicenseByID(string code)
        {
            return find(code);
        }

        public Task<bool> deleteLicense(string code)
        {
            return remove(code);
        }
    }
}
