namespace ProyectoFinalAPI.Models.Models
{
    public class User
    {
        public int Id { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public int? StatusID { get; set; }
    }
}
