using System.Threading.Tasks;
using ProyectoFinalAPI.Models.Models;
using ProyectoFinalAPI.Models.UpdateDB;

namespace ProyectoFinalAPI.Services.Repositories
{
    public class UserRepo : Repo<User>
    {
        public UserRepo(ProyectoFinalContext db) : base(db)
        {
        }

        public Task<User> createUser(User user)
        {
            return create(user);
        }

        public Task<User> updateUser(User user)
        {
            return update(user);
        }
    }
}
