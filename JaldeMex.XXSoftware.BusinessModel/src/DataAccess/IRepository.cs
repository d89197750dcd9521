using System;
using System.Linq;
using System.Linq.Expressions;

namespace JaldeMex.XXSoftware.BusinessModel.DataAccess
{
    /// <summary>
    /// Generic interface describing CRUD operations for an entity
    /// </summary>
    /// <typeparam name="TEntity">Entity type</typeparam>
    public interface IRepository<TEntity> where TEntity : class
    {
        /// <summary>
        /// Gets or sets a flag to determine whether to use EF tracking functionality or not.
        /// </summary>
        bool EnableTracking { get; set; }

        /// <summary>
        /// Deletes an entity given its id
        /// </summary>
        /// <param name="id">Entity id</param>
        void Delete(object id);

        /// <summary>
        /// Deletes entity entity
        /// </summary>
        /// <param name="entityToDelete">Entity to delete</param>
        void Delete(TEntity entityToDelete);

        /// <summary>
        /// Gets a list of entities given a filter
        /// </summary>
        /// <param name="filter">Filter to apply</param>
        /// <param name="includeList">Expressions to retrieve navigation properties</param>
        /// <returns>Filtered entities</returns>
        IQueryable<TEntity> Get(Expression<Func<TEntity, bool>> filter = null, params Expression<Func<TEntity, object>>[] includeList);

        /// <summary>
        /// Gets an entity given its id
        /// </summary>
        /// <param name="id">Entity id</param>
        /// <returns>Entity</returns>
        TEntity GetByID(object id);

        /// <summary>
        /// Creates entity
        /// </summary>
        /// <param name="entity">Entity to insert</param>
        void Insert(TEntity entity);

        /// <summary>
        /// Updates an entity
        /// </summary>
        /// <param name="entityToUpdate">Entity to update</param>
        void Update(TEntity entityToUpdate);
    }
}
