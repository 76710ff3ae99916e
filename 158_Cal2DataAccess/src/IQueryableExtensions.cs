/*
 * Pages LINQ queries, numbers ISequencedObject items, and searches an Entity Framework DbSet's
 * tracked local entities before querying the database. Both paging overloads count the whole query
 * first. They add a default sort only when the query's string form shows no ORDER BY, and then
 * apply Skip and Take. The PagingConfig overload also writes the total back into the config before
 * reading its skip count and page size. The sequencing methods write a running number onto a
 * window of items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Core.Interfaces;
using System.Data.Entity;
using System.Linq.Expressions;
using Cal2.Wpf.ModuleBase.Configuration.Paging;

namespace Cal2.DataAccess
{
    public static class IQueryableExtensions
    {
        /// <summary>
        /// Matched case-insensitively against the query's string form to detect an ordering already
        /// present, so the default sort is not stacked on top of it.
        /// </summary>
        const string ORDERBY_KEY_WORD = "ORDER BY";

        /// <summary>
        /// Passes a null default order, so the query is only counted and sliced, with no sort added
        /// here.
        /// </summary>
        public static IQueryable<TSource> TurnToPage<TSource>(this IQueryable<TSource> source, PagingConfig pagingConfig)
        {
            return source.TurnToPage<TSource, object>(pagingConfig, null, false);
        }

        public static IQueryable<TSource> TurnToPage<TSource, TKey>(this IQueryable<TSource> source, PagingConfig pagingConfig, Expression<Func<TSource, TKey>> defaultOrderExpr, bool isAscOrDesc = false)
        {
            IQueryable<TSource> query = source;


            // When paging is not possible the source comes back untouched and the config is
            // neither counted nor updated.
            if (PagingConfig.CanPaging(pagingConfig))
            {
                // Counted before sorting and slicing, so ItemsCount holds the total across all
                // pages, not the size of one page.
                pagingConfig.ItemsCount = query.Count();

                // Called after ItemsCount is set and before SkipCount is read below, so the page
                // number is applied with the total known.
                pagingConfig.SetPageNumber(pagingConfig.QueryPageNumber);

              

                if (defaultOrderExpr != null)
                {
                    string str = query.ToString();
                    if (str.IndexOf(ORDERBY_KEY_WORD, StringComparison.InvariantCultureIgnoreCase) < 0)
                    {
                        // A true isAscOrDesc gives ascending order and false gives descending;
                        // Entity Framework needs a sorted query before Skip.
                        if (isAscOrDesc)
                            query = query.OrderBy(defaultOrderExpr);
                        else
                            query = query.OrderByDescending(defaultOrderExpr);
                    }
                }

                int pageSize = pagingConfig.ItemsCountPerPage;
                int index = pagingConfig.SkipCount;
               query= query.Skip(index).Take(pageSize);

                
            }

            return query;
            
        }
        public static IQueryable<TSource> TurnToPage<TSource,TKey>(this IQueryable<TSource> source , Expression<Func<TSource,TKey>> defaultOrderExpr, int pageIndex, int pageSize, bool isAscOrDesc, out int Total)
        {
         
            IQueryable<TSource> query = source;
            // Total counts the unpaged query, which lets the caller work out the number of pages.
            Total = query.Count();
      
            if (Total == 0)
            {
                // With no rows the caller gets null rather than an empty query.
                return null;
            }
            if (defaultOrderExpr!=null)
            {
           
                string str = source.ToString();
                if (str.IndexOf(ORDERBY_KEY_WORD, StringComparison.InvariantCultureIgnoreCase) < 0)
                {
                    if(isAscOrDesc)
                    {
                        query = query.OrderBy(defaultOrderExpr);
                    }
                    else
                    {
                        query = query.OrderByDescending(defaultOrderExpr);
                    }
                }
            }
            // pageIndex is 1-based: with pageIndex 3 and pageSize 20 it skips 40 rows and takes
            // rows 41 to 60.
            return query.Skip((pageIndex - 1) * pageSize).Take(pageSize);
            

        }

        public static IQueryable<TSource> ToListAndSetSequence<TSource>(this IQueryable<TSource> source, int? sequenceFirstNumber = 1, int? sequenceNumberInterval = 1, int? elementSequenceStartIndex = 0, int? elementSequenceCount = int.MaxValue) where TSource : ISequencedObject
        {
            // A null source yields an empty list. Otherwise the query is run here so the numbers
            // land on the objects that are returned.
            var list = source == null ? new List<TSource>() : source.ToList();

            list = list.SetSequence(sequenceFirstNumber, sequenceNumberInterval, elementSequenceStartIndex, elementSequenceCount);

            return list.AsQueryable();
        }

        public static List<TSource> SetSequence<TSource>(this List<TSource> source, int? sequenceFirstNumber = 1, int? sequenceNumberInterval = 1, int? elementSequenceStartIndex = 0, int? elementSequenceCount = int.MaxValue) where TSource : ISequencedObject
        {
            var list = source;

            // Any missing numbering argument returns the list unchanged, with no items numbered.
            if (list == null || !sequenceFirstNumber.HasValue || !sequenceNumberInterval.HasValue || !elementSequenceStartIndex.HasValue || !elementSequenceCount.HasValue)
                return list;

            int currentSequenceNumber = sequenceFirstNumber.Value;
            int index = 0;
            int setCount = 0;

            foreach (var item in list)
            {
                var baseItem = (ISequencedObject)item;

                // Example with first 10, interval 5, start 2, count 3 on six items: items 0 and 1
                // are skipped, items 2, 3 and 4 get 10, 15 and 20, and the loop stops at item 5.
                if (index < elementSequenceStartIndex) { index++; continue; }
                if (setCount >= elementSequenceCount) break;

                baseItem.SequenceNumber = currentSequenceNumber;

                setCount++;

                currentSequenceNumber = currentSequenceNumber + sequenceNumberInterval.Value;
                index++;
            }

            return list;
        }

        public static IEnumerable<TSource> ToListAndSetSequence<TSource>(this IEnumerable<TSource> source, int? sequenceFirstNumber = 1, int? sequenceNumberInterval = 1, int? elementSequenceStartIndex = 0, int? elementSequenceCount = int.MaxValue) where TSource : ISequencedObject
        {
            // The list is built first, so a deferred source is enumerated once and the numbered
            // objects are the ones returned.
            var list = source == null ? new List<TSource>() : source.ToList();

            list = list.SetSequence(sequenceFirstNumber, sequenceNumberInterval, elementSequenceStartIndex, elementSequenceCount);

            return list.AsQueryable();
        }

        public static IEnumerable<TSource> SetSequence<TSource>(this IEnumerable<TSource> source, int? sequenceFirstNumber = 1, int? sequenceNumberInterval = 1, int? elementSequenceStartIndex = 0, int? elementSequenceCount = int.MaxValue) where TSource : ISequencedObject
        {
            var list = source;

            if (list == null || !sequenceFirstNumber.HasValue || !sequenceNumberInterval.HasValue || !elementSequenceStartIndex.HasValue || !elementSequenceCount.HasValue)
                return list;

            int currentSequenceNumber = sequenceFirstNumber.Value;
            int index = 0;
            int setCount = 0;

            foreach (var item in list)
            {
                var baseItem = (ISequencedObject)item;

                // Uses the same window rules as the List overload, but walks the given sequence
                // directly instead of building a list.
                if (index < elementSequenceStartIndex) { index++; continue; }
                if (setCount >= elementSequenceCount) break;

                baseItem.SequenceNumber = currentSequenceNumber;

                setCount++;

                currentSequenceNumber = currentSequenceNumber + sequenceNumberInterval.Value;
                index++;
            }

            return list;
        }


        public static IQueryable<TEntity> WhereInLocalOrDb<TEntity>(this DbSet<TEntity> entry, Expression<Func<TEntity, bool>> predicate) where TEntity : class
        {
            // Local holds entities the context already tracks, including unsaved additions. If any
            // match there, only those are returned and the database is not queried.
            var tmpResult = entry.Local.AsQueryable().Where(predicate);
            if (tmpResult.Count() > 0)
            {
                return tmpResult;
            }

            var result1 = entry.Where(predicate);
      
            return result1;
        }

        public static TEntity FirstOrDefaultInLocalOrDb<TEntity>(this DbSet<TEntity> entry, Expression<Func<TEntity, bool>> predicate) where TEntity : class
        {
            // A tracked entity that matches wins; the database is asked only when no local entity
            // matches the predicate.
            var tmpResult = entry.Local.AsQueryable().FirstOrDefault(predicate);
            if (tmpResult != null)
            {
                return tmpResult;
            }

            return entry.FirstOrDefault(predicate);
        }
    }
}
