namespace ProyectoFinalAPI.Models.Models
{
    public class Role
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
