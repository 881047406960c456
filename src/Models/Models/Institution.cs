namespace ProyectoFinalAPI.Models.Models
{
    public class Institution
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
