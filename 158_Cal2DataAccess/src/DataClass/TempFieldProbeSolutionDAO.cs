/*
 * Reads, saves and deletes TempFieldProbeSolution rows, with each method using its own Cal2Context
 * for one load or one SaveChanges. Solutions are returned as loaded, without localization or
 * preset filling.
 */
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DataAccess.DataClass
{
    /// <summary>
    /// Temperature field probe solution data access class (<see cref="TempFieldProbeSolution"/>).
    /// </summary>
    public class TempFieldProbeSolutionDAO
    {
        #region Solution interface functions

        /// <summary>
        /// Returns all solutions oldest first by CreateDate. An empty table gives an empty
        /// collection.
        /// </summary>
        public static ObservableCollection<TempFieldProbeSolution> GetALLTempFieldProbeSolutions()
        {
            using (Cal2Context dbContext = Cal2Context.CreateInstance())
            {
                dbContext.TempFieldProbeSolutions.OrderBy(t => t.CreateDate).Load();
                return dbContext.TempFieldProbeSolutions.Local;
            }
        }

        public static TempFieldProbeSolution GetSolutionByID(string id)
        {
            using (Cal2Context dbContext = Cal2Context.CreateInstance())
            {
                // A null or empty id returns null without querying, and the using block still
                // disposes the context created above.
                if (string.IsNullOrEmpty(id))
                    return null;

                dbContext.TempFieldProbeSolutions.Where(t => t.ID == id).Load();
                var localCollection = dbContext.TempFieldProbeSolutions.Local;

                if (localCollection != null && localCollection.Count > 0)
                {
                    return localCollection[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Treats a null or empty ID as a new solution. The two-argument overload lets a caller
        /// insert with an ID it has already set.
        /// </summary>
        public static bool Save(TempFieldProbeSolution solution)
        {
            var isNew = string.IsNullOrEmpty(solution.ID);
            return Save(solution, isNew);
        }

        public static bool Save(TempFieldProbeSolution solution, bool isNew)
        {
            using (Cal2Context dbContext = Cal2Context.CreateInstance())
            {
                if (isNew)
                {
                    // A GUID is generated only when ID is empty, so an ID chosen by the caller is
                    // kept for the insert.
                    if (string.IsNullOrEmpty(solution.ID))
                        solution.ID = Cal2.Core.Cal2Guid.NewGuid();

                    dbContext.TempFieldProbeSolutions.Add(solution);
                }
                else
                {
                    dbContext.Update(solution.ID, solution);
                }

                // True only when SaveChanges reports at least one written entry.
                return dbContext.SaveChanges() > 0;
            }
        }

        public static bool Delete(string id)
        {
            using (Cal2Context dbContext = Cal2Context.CreateInstance())
            {
                var solution = dbContext.TempFieldProbeSolutions.FirstOrDefault(t => t.ID.Equals(id));

                // Returns false when no solution has the given ID.
                if (solution == null)
                {
                    return false;
                }

                dbContext.TempFieldProbeSolutions.Remove(solution);
                return dbContext.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Removes all listed solutions in a single SaveChanges, querying once per ID and skipping
        /// IDs with no row. It returns false when the list is empty or none of the IDs exist.
        /// </summary>
        public static bool Delete(ObservableCollection<string> idList)
        {
            using (Cal2Context dbContext = Cal2Context.CreateInstance())
            {
                foreach (var id in idList)
                {
                    var solution = dbContext.TempFieldProbeSolutions.FirstOrDefault(t => t.ID.Equals(id));

                    if (solution == null)
                    {
                        continue;
                    }
                    dbContext.TempFieldProbeSolutions.Remove(solution);
                }

                return dbContext.SaveChanges() > 0;
            }
        }

        #endregion
    }
}
