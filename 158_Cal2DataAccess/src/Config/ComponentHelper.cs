/*
 * Holds one static list of uncertainty components, shared across the partial class.
 */
using System.Collections.Generic;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DomainModel.Uncertainty;
using Cal2.Util;


namespace Cal2.DataAccess.Config
{
    public partial class ComponentHelper
    {
        /// <summary>
        /// Null until assigned, so readers must check for null.
        /// </summary>
        private static List<UncertaintyComponent> components = null;
    }
}
