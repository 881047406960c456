using System.ComponentModel.DataAnnotations;

namespace ProyectoFinalAPI.Models.Models
{
    public class License
    {
        [Key]
        public string Code { get; set; }
        public int InstitutionId { get; set; }
    }
}
