/*
 * Holds a name and value pair as two plain string properties.
 */
namespace Cal2.DomainModel
{
    public class ServerInfo
    {
        #region Properties

        public string Name { get; set; }

        public string Value { get; set; }

        #endregion Properties
    }
}
