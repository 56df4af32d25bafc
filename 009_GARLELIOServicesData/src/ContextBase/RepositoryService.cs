/*
 * Gives generic Entity Framework data access for one entity type. Adds, finds, queries, updates
 * and deletes go through a DbSet taken once, when the repository is built. Saving and disposal go
 * through the context resolved from the Autofac-based injector. Changes stay pending in the
 * context until SaveChanges or SaveChangesAsync is called.
 */
using Core.Common;
using Core.Contract.Data;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace GARLELIO.Services.Data.ContextBase
{
    public class RepositoryService<TEntity> : IRepositoryService<TEntity>, IDisposable
        where TEntity : class
    {
        public RepositoryService()
        {
            DbSet = TRACCDbContext.Set<TEntity>();
        }

        protected DbSet<TEntity> DbSet { get; }

        /// <summary>
        /// Resolved again on every access, so whether this is the context that produced DbSet
        /// depends on the container registration.
        /// </summary>
        protected ITRACCDbContext TRACCDbContext => AutofacDependencyInjector.ResolveService<ITRACCDbContext>();

        public virtual TEntity Add(TEntity entity)
        {
            return DbSet.Add(entity);
        }

        public virtual IEnumerable<TEntity> AddRange(IEnumerable<TEntity> entities)
        {
            return DbSet.AddRange(entities);
        }

        public virtual void Delete(TEntity entity)
        {
            // Remove needs a tracked entity, so a detached one is attached first, while an already
            // tracked entity is removed as it is.
            if (TRACCDbContext.Entry(entity).State == EntityState.Detached)
            {
                DbSet.Attach(entity);
            }

            DbSet.Remove(entity);
        }

        public virtual void Delete(int id)
        {
            // If no row has this id, Find returns null and there is nothing to delete.
            var entity = Get(id);
            if (entity == null)
            {
                return;
            }

            Delete(entity);
        }

        public virtual void Dispose()
        {
            ((IDisposable)TRACCDbContext)?.Dispose();
            GC.SuppressFinalize(this);
        }

        public virtual TEntity Get(int id)
        {
            // Find checks the entities the context already tracks before querying the database,
            // and it returns null when no row has the key.
            return DbSet.Find(id);
        }

        public virtual IQueryable<TEntity> GetAll()
        {
            return DbSet.AsQueryable();
        }

        public virtual async Task<IList<TEntity>> GetAllAsync()
        {
            return await DbSet.ToListAsync();
        }

        public virtual async Task<TEntity> GetAsync(int id)
        {
            return await DbSet.FindAsync(id);
        }

        public virtual int SaveChanges()
        {
            return TRACCDbContext.SaveChanges();
        }

        public virtual async Task<int> SaveChangesAsync()
        {
            return await TRACCDbContext.SaveChangesAsync();
        }

        public virtual void Update(TEntity entity)
        {
            DbSet.Attach(entity);
            // Marking the entity Modified makes the next save write all of its properties, not
            // only those that changed.
            TRACCDbContext.Entry(entity).State = EntityState.Modified;
        }
    }
}
