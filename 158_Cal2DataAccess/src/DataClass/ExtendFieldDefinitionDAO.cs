/*
 * Loads every ExtendFieldDefinition whose IsDelete is not true into a short-lived context and
 * returns that context's Local collection, with no ordering applied.
 */
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using Cal2.Core;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.Wpf.ModuleBase.Configuration.Paging;

namespace Cal2.DataAccess.DataClass
{
    public class ExtendFieldDefinitionDAO
    {
        /// <summary>
        /// Get all data
        /// </summary>
        /// <returns>ObservableCollection<ExtendFieldDefinition></returns>
        public static ObservableCollection<ExtendFieldDefinition> GetData()
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // A null IsDelete counts as live here, as in the other data classes.
                context.ExtendFieldDefinitions.Where(t => t.IsDelete != true).Load();
                return context.ExtendFieldDefinitions.Local;
            }
        } 
    }
}
