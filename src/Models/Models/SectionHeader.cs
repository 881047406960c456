namespace ProyectoFinalAPI.Models.Models
{
    public class SectionHeader
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int InstitutionId { get; set; }
        public int? StatusID { get; set; }
    }
}
