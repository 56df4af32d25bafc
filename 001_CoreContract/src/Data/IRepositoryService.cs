/*
 * Generic repository over a reference-type entity. It is disposable, so the caller releases it
 * when done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Core.Contract.Data
{
    public interface IRepositoryService<TEntity> : IDisposable
        where TEntity : class
    {
        TEntity Add(TEntity entity);

        IEnumerable<TEntity> AddRange(IEnumerable<TEntity> entities);

        void Delete(int id);

        void Delete(TEntity entity);

        TEntity Get(int id);

        /// <summary>
        /// Returns IQueryable, so callers can add filters to the query before it runs.
        /// </summary>
        IQueryable<TEntity> GetAll();

        Task<IList<TEntity>> GetAllAsync();

        Task<TEntity> GetAsync(int id);

        /// <summary>
        /// Has both synchronous and asynchronous save forms, each returning an int.
        /// </summary>
        int SaveChanges();

        Task<int> SaveChangesAsync();

        void Update(TEntity entity);
    }
}
