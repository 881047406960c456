using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using ProyectoFinalAPI.Models.Models;
using ProyectoFinalAPI.Models.UpdateDB;

namespace ProyectoFinalAPI.Services.Repositories
{
    public class SectionHeaderRepo : Repo<SectionHeader>
    {
        public SectionHeaderRepo(ProyectoFinalContext db) : base(db)
        {
        }

        // The row stays, marked inactive (StatusID 2): the controller builds the DELETE topic from it.
        public override async Task<bool> delete(int id)
        {
            (await getByID(id)).StatusID = 2;
            await _db.SaveChangesAsync();
            return true;
        }

        public async Task<List<SectionHeader>> getSectionsByInstitution(int institutionId)
        {
            return await _db.SectionHeader.Where(s => s.InstitutionId == institutionId && s.StatusID != 2).ToListAsync();
        }

        public async Task<List<SectionHeader>> getSectionsByUser(int userId)
        {
            return await _db.SectionHeader
                .Where(s => s.StatusID != 2 && _db.UserSection.Any(us => us.UserId == userId && us.SectionId == s.Id && us.StatusID != 2))
                .ToListAsync();
        }

        public async Task<List<User>> getStudentsBySectionId(int sectionId)
        {
            return await _db.User
                .Where(u => _db.UserSection.Any(us => us.SectionId == sectionId && us.UserId == u.Id && us.StatusID != 2))
                .ToListAsync();
        }
    }
}
