using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using ProyectoFinalAPI.Models.Models;
using ProyectoFinalAPI.Models.UpdateDB;

namespace ProyectoFinalAPI.Services.Repositories
{
    public class TopicRepo : Repo<Topic>
    {
        public TopicRepo(ProyectoFinalContext db) : base(db)
        {
        }

        public async Task<List<Topic>> getTopicsBySubjectId(int subjectId)
        {
            return await _db.Topic.Where(t => t.SubjectId == subjectId).ToListAsync();
        }

        public async Task<List<Topic>> getTopicsByCourseId(int courseId)
        {
            return await _db.Topic.Where(t => t.CourseId == courseId).ToListAsync();
        }

        public async Task<List<Topic>> getTopicsBySectionId(int sectionId)
        {
            return await _db.Topic
                .Where(t => _db.SectionTopic.Any(st => st.SectionId == sectionId && st.TopicId == t.Id))
                .ToListAsync();
        }
    }
}
