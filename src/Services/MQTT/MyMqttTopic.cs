using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using ProyectoFinalAPI.Models.Models;
using ProyectoFinalAPI.Models.UpdateDB;
using ProyectoFinalAPI.Services.Common;
using ProyectoFinalAPI.Services.Repositories;

namespace ProyectoFinalAPI.Services.MQTT
{
    // Builds the topics, {InstitutionId}_{EntityName}_{METHOD}, that each institution's Pi server mirrors.
    public class MyMqttTopic
    {
        private readonly ProyectoFinalContext _db;

        public MyMqttTopic(ProyectoFinalContext db)
        {
            _db = db;
        }

        public Task<List<DictionaryOwn>> createTopicForEntity<T>(T entity, string method)
        {
            return forEveryInstitution<T>(entity, method);
        }

        public Task<List<DictionaryOwn>> createDeleteTopicForEntity<T>(int id, string method)
        {
            return forEveryInstitution<T>(id, method);
        }

        private async Task<List<DictionaryOwn>> forEveryInstitution<T>(object value, string method)
        {
            var institutionIds = await _db.Institution.Select(i => i.Id).ToListAsync();
            return institutionIds.Select(id => new DictionaryOwn { Key = $"{id}_{typeof(T).Name}_{method}", Value = value }).ToList();
        }

        public async Task<List<DictionaryOwn>> getTopicByUserId(int userId, string method)
        {
            var user = await new UserRepo(_db).getByID(userId);
            var institutionIds = await _db.UserInstitution.Where(ui => ui.UserId == userId).Select(ui => ui.InstitutionId).ToListAsync();
            return institutionIds.Select(id => new DictionaryOwn { Key = $"{id}_User_{method}", Value = user }).ToList();
        }

        public async Task<DictionaryOwn> getTopicBySectionId(int sectionId, string method, UserSection userSection)
        {
            var section = await new SectionHeaderRepo(_db).getByID(sectionId);
            return new DictionaryOwn { Key = $"{section.InstitutionId}_UserSection_{method}", Value = userSection };
        }

        public async Task<DictionaryOwn> getDeleteTopicBySectionId(int id)
        {
            var section = await new SectionHeaderRepo(_db).getByID(id);
            return new DictionaryOwn { Key = $"{section.InstitutionId}_SectionHeader_DELETE", Value = id };
        }

        public async Task<DictionaryOwn> getDeleteTopicById(int id)
        {
            var userSection = await new UserSectionRepo(_db).getByID(id);
            var section = await new SectionHeaderRepo(_db).getByID(userSection.SectionId);
            return new DictionaryOwn { Key = $"{section.InstitutionId}_UserSection_DELETE", Value = id };
        }
    }
}
