using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using ProyectoFinalAPI.Models.Models;
using ProyectoFinalAPI.Models.UpdateDB;

namespace ProyectoFinalAPI.Services.Repositories
{
    public class UserSectionRepo : Repo<UserSection>
    {
        public UserSectionRepo(ProyectoFinalContext db) : base(db)
        {
        }

        // The row stays, marked inactive (StatusID 2): the controller builds the DELETE topic from it.
        public override async Task<bool> delete(int id)
        {
            (await getByID(id)).StatusID = 2;
            await _db.SaveChangesAsync();
            return true;
        }

        public async Task<List<object>> getAllUserSections()
        {
            return await (from us in _db.UserSection
                          join u in _db.User on us.UserId equals u.Id
                          join s in _db.SectionHeader on us.SectionId equals s.Id
                          select (object)new { UserSection = us, User = u, Section = s }).ToListAsync();
        }
    }
}
