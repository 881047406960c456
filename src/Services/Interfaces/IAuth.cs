using System.Threading.Tasks;

namespace ProyectoFinalAPI.Services.Interfaces
{
    public interface IAuth
    {
        Task<string> getToken(string username, string password);
    }
}
