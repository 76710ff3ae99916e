using System.Data.Entity;
using System.Linq;
using Cal2.DomainModel.Uncertainty.Components;

namespace Cal2.DataAccess.DataClass
{
    /// <summary>
    /// Uncertainty components, in the UncertaintyComponent table: the built-in ones (system
    /// components, IsCustom false) and the ones users made (IsCustom true).
    /// </summary>
    public class UncertaintyComponentDAO
    {
        /// <summary>
        /// The built-in (isSystemComponent) or custom component with this ID, or null.
        /// </summary>
        public static UncertaintyComponent GetDataByID(string id, bool isSystemComponent)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            bool isCustom = !isSystemComponent;
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                return context.UncertaintyComponents.AsNoTracking().FirstOrDefault(c => c.ID == id && c.IsCustom == isCustom);
            }
        }
    }
}
