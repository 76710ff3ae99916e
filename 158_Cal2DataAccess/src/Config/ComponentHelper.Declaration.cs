using Cal2.DomainModel;
using System.Data.SqlClient;
using System.Windows;

namespace Cal2.DataAccess.Config
{
    /// <summary>
    /// Declares no members and is not used by the other data-access classes.
    /// </summary>
    public partial class ComponentHelper
    {
    }
}
