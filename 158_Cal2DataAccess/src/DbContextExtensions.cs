/*
 * Extension methods on an Entity Framework DbContext that update a possibly detached entity, save
 * with entity validation switched on or off for one call, and read one page of a filtered set. The
 * two Update overloads differ only in how the fallback finds the tracked row: by one key value or
 * by two. Only the SaveChanges overload writes to the database, so updates stay pending until the
 * caller saves.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Cal2.DataAccess
{
    public static class DbContextExtensions
    {
        /// <summary>
        /// 在DbContext中更新EntityFramework的Entity
        /// </summary>
        /// <typeparam name="TEntity">类型</typeparam>
        /// <param name="dbContext">DbContext</param>
        /// <param name="entityID">目标Entity的主键ID</param>
        /// <param name="entity">Entity带所有要修改的设</param>
        public static void Update<TEntity>(this DbContext dbContext, object entityID, TEntity entity)
            where TEntity : class
        {
            if (dbContext == null)
                throw new ArgumentNullException("dbContext");

            if (entity == null)
                throw new ArgumentNullException("entity");

            var dbSet = dbContext.Set<TEntity>();

            try
            {
                var dbEntityEntry = dbContext.Entry(entity);

                // Only a detached entity is attached and marked Modified, so every column is
                // written on save. An entity the context already tracks keeps its present state
                // and is left alone.
                if (dbEntityEntry.State == EntityState.Detached)
                {
                    dbSet.Attach(entity);
                    dbEntityEntry.State = EntityState.Modified;
                }
            }
            catch (InvalidOperationException)
            {
                // Attach fails this way when the context already tracks another instance with the
                // same key. The tracked instance is then looked up by entityID and the new values
                // are copied onto it.
                TEntity old_entity = dbSet.Find(entityID);

                dbContext.Entry(old_entity).CurrentValues.SetValues(entity);
            }
        }

        public static void Update<TEntity>(this DbContext dbContext, object entityID1, object entityID2, TEntity entity)
            where TEntity : class
        {
            if (dbContext == null)
                throw new ArgumentNullException("dbContext");

            if (entity == null)
                throw new ArgumentNullException("entity");

            var dbSet = dbContext.Set<TEntity>();

            try
            {
                var dbEntityEntry = dbContext.Entry(entity);

                if (dbEntityEntry.State == EntityState.Detached)
                {
                    dbSet.Attach(entity);
                    dbEntityEntry.State = EntityState.Modified;
                }
            }
            catch (InvalidOperationException)
            {
                // Find takes key values in the order the composite key is defined, so entityID1
                // and entityID2 must follow that order.
                TEntity old_entity = dbSet.Find(entityID1, entityID2);

                dbContext.Entry(old_entity).CurrentValues.SetValues(entity);
            }
        }

        /// <summary>
        /// 禁用校验而保存
        /// </summary>
        /// <param name="dbContext"></param>
        /// <returns></returns>
        public static int SaveChanges(this DbContext dbContext, bool validateOnSaveEnabled)
        {
            // needReset is true only when the requested setting differs from the current one. In
            // that case the old value is the opposite of the requested one, and the finally block
            // restores it even if SaveChanges throws.
            bool needReset = !(dbContext.Configuration.ValidateOnSaveEnabled == validateOnSaveEnabled);
            try
            {
                dbContext.Configuration.ValidateOnSaveEnabled = validateOnSaveEnabled;
                return dbContext.SaveChanges();
            }
            finally
            {
                if (needReset)
                {
                    dbContext.Configuration.ValidateOnSaveEnabled = !validateOnSaveEnabled;
                }
            }
        }

        /// <summary>
        /// EntityFrame查询操作方法 （分页）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dbContext"></param>
        /// <param name="where">条件</param>
        /// <param name="order">排序</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="pageSize">每页显示数量</param>
        /// <param name="Total">总数量</param>
        /// <returns></returns>
        public static List<T> GetPagingData<T, TKey>(this DbContext dbContext, System.Linq.Expressions.Expression<Func<T, bool>> where, System.Linq.Expressions.Expression<Func<T, TKey>> order, int pageIndex, int pageSize, out int Total) where T : class
        {
            Total = dbContext.Set<T>().Where(where).Count();
            // pageIndex counts from 1: pageIndex 3 with pageSize 10 skips 20 rows and takes rows
            // 21 to 30 in descending order of the key. Total comes from a separate count over the
            // same filter, so it ignores paging.
            var data = dbContext.Set<T>().Where(where).OrderByDescending(order).Skip((pageIndex - 1) * pageSize).Take(pageSize);
            return data.ToList<T>();
        }
    }
}
