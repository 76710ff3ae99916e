/*
 * Thin helpers over a context the caller passes in, working on its tag-relation set; none of them
 * calls SaveChanges, so changes stay pending until the caller saves, as DocumentTagDAO.Delete
 * does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.DataAccess.Config
{
    public class DocumentDataTagRelationDAO
    {
        public static bool Add(Cal2Context ctx, DocumentDataTagRelation data)
        {
            var result = ctx.DocumentDataTagRelations.Add(data);
            return result != null;
        }

        public static bool Add(Cal2Context ctx, IEnumerable<DocumentDataTagRelation> dataCollection)
        {
            var result = ctx.DocumentDataTagRelations.AddRange(dataCollection);
            return result.Count() > 0;
        }

        /// <summary>
        /// The Func predicate binds to in-memory LINQ, so every relation row is loaded and filtered
        /// client-side; returns false when nothing matched.
        /// </summary>
        public static bool DeleteWhere(Cal2Context ctx, Func<DocumentDataTagRelation, bool> predicate)
        {
            var forRemoveItems = ctx.DocumentDataTagRelations.Where(predicate).ToList();
            var result = ctx.DocumentDataTagRelations.RemoveRange(forRemoveItems);
            return result.Count() > 0;
        }

        /// <summary>
        /// Filters client-side in the same way as DeleteWhere.
        /// </summary>
        public static List<DocumentDataTagRelation> Where(Cal2Context ctx, Func<DocumentDataTagRelation, bool> predicate)
        {
            return ctx.DocumentDataTagRelations.Where(predicate).ToList();
        }
    }
}
