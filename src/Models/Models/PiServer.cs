namespace ProyectoFinalAPI.Models.Models
{
    public class PiServer
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int InstitutionId { get; set; }
    }
}
