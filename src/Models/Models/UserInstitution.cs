namespace ProyectoFinalAPI.Models.Models
{
    public class UserInstitution
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public int InstitutionId { get; set; }
    }
}
