namespace ProyectoFinalAPI.Models.Models
{
    public class UserSection
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public int SectionId { get; set; }
        public int? StatusID { get; set; }
    }
}
