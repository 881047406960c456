using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using ProyectoFinalAPI.Models.UpdateDB;

namespace ProyectoFinalAPI.Services.Repositories
{
    // The five members that every repository shares; a missing row throws.
    public class Repo<T> where T : class
    {
        protected readonly ProyectoFinalContext _db;

        public Repo(ProyectoFinalContext db)
        {
            _db = db;
        }

        public async Task<List<T>> getAll()
        {
            return await _db.Set<T>().ToListAsync();
        }

        public Task<T> getByID(int id)
        {
            return find(id);
        }

        protected async Task<T> find(object id)
        {
            return await _db.Set<T>().FindAsync(id) ?? throw new Exception($"{typeof(T).Name} {id} not found");
        }

        public async Task<T> create(T entity)
        {
            _db.Add(entity);
            await _db.SaveChangesAsync();
            return entity;
        }

        public async Task<T> update(T entity)
        {
            _db.Update(entity);
            await _db.SaveChangesAsync();
            return entity;
        }

        public virtual Task<bool> delete(int id)
        {
            return remove(id);
        }

        protected async Task<bool> remove(object id)
        {
            _db.Remove(await find(id));
            await _db.SaveChangesAsync();
            return true;
        }
    }
}
