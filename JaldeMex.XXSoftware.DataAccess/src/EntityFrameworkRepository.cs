/*
 * Generic repository over one entity set of a caller-supplied SQLiteContext. Insert and both
 * Delete overloads only stage changes in that context, and nothing reaches the database until the
 * context is saved elsewhere. Get builds a deferred query by applying no-tracking, then eager
 * includes, then the filter, and EnableTracking is read each time Get runs.
 */
using JaldeMex.XXSoftware.BusinessModel.DataAccess;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace JaldeMex.XXSoftware.DataAccess
{
	public class EntityFrameworkRepository<TEntity> : IRepository<TEntity>
		where TEntity : class
	{
		protected SQLiteContext DbContext { get; private set; }

		public EntityFrameworkRepository(SQLiteContext dbCtx)
		{
			DbContext = dbCtx;
			EnableTracking = true;
		}

		public bool EnableTracking { get; set; }

		public virtual void Delete(object id)
		{
			// Find checks entities the context already tracks before querying the database; an
			// unknown id returns null and the delete does nothing.
			TEntity entityToDelete = DbContext.Set<TEntity>().Find(id);
			if (entityToDelete != null)
			{
				DbContext.Set<TEntity>().Remove(entityToDelete);
			}
		}

		public virtual void Delete(TEntity entityToDelete)
		{
			DbContext.Set<TEntity>().Remove(entityToDelete);
		}

		public virtual IQueryable<TEntity> Get(Expression<Func<TEntity, bool>> filter = null, params Expression<Func<TEntity, object>>[] includeList)
		{
			IQueryable<TEntity> query = DbContext.Set<TEntity>();

			// Desactivation du change tracking, pour les queries en lecture seule
			if (!EnableTracking)
			{
				query = query.AsNoTracking();
			}

			// Chargement des propriétés non chargées de manière lazy
			if (includeList != null && includeList.Any())
			{
				foreach (Expression<Func<TEntity, object>> expression in includeList)
				{
					query = query.Include(expression);
				}
			}

			if (filter != null)
			{
				query = query.Where(filter);
			}
			// The query is not executed here but when the caller enumerates it, so ordering or
			// paging can still be chained onto it.
			return query;
		}

		public virtual TEntity GetByID(object id)
		{
			return DbContext.Set<TEntity>().Find(id);
		}

		public virtual void Insert(TEntity entity)
		{
			DbContext.Set<TEntity>().Add(entity);
		}

		public virtual void Update(TEntity entityToUpdate)
		{
		}
	}
}
