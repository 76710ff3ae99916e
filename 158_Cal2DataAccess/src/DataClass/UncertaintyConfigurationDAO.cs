using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Cal2.DomainModel.Uncertainty.Configurations;

namespace Cal2.DataAccess.DataClass
{
    /// <summary>
    /// Uncertainty configurations: which model evaluates an instrument type and configuration,
    /// optionally only for given test solutions, references or multimeters.
    /// </summary>
    public class UncertaintyConfigurationDAO
    {
        /// <summary>
        /// The enabled configurations of one instrument type and instrument configuration that
        /// belong to this evaluation record; an empty recordID gives the ones bound to no record
        /// (those chosen automatically by model). Newest first, never null.
        /// </summary>
        public static List<UncertaintyConfiguration> GetDatasByID(int uutTypeID, string uutConfigurationID, string recordID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                var query = context.UncertaintyConfigurations.AsNoTracking()
                    .Where(c => c.UUTTypeID == uutTypeID && c.UUTConfigurationID == uutConfigurationID && c.IsEnabled);
                if (string.IsNullOrEmpty(recordID))
                {
                    query = query.Where(c => c.RecordID == null || c.RecordID == "");
                }
                else
                {
                    query = query.Where(c => c.RecordID == recordID);
                }
                return query.OrderByDescending(c => c.CreateDate).ToList();
            }
        }
    }
}
