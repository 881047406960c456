namespace ProyectoFinalAPI.Models.Models
{
    public class Subject
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
