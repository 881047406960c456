namespace ProyectoFinalAPI.Models.Models
{
    public class SectionTopic
    {
        public int Id { get; set; }
        public int SectionId { get; set; }
        public int TopicId { get; set; }
    }
}
