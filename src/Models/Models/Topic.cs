namespace ProyectoFinalAPI.Models.Models
{
    public class Topic
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int SubjectId { get; set; }
        public int CourseId { get; set; }
    }
}
