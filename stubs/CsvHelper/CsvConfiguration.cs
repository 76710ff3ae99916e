// Stand-in for CsvHelper.Configuration.CsvConfiguration (CsvHelper 2.x): the settings the
// project's CSV reading uses.
namespace CsvHelper.Configuration
{
    /// <summary>
    /// Settings of a <see cref="CsvReader"/>.
    /// </summary>
    public class CsvConfiguration
    {
        /// <summary>
        /// The first record is a header, not data (default true).
        /// </summary>
        public bool HasHeaderRecord { get; set; } = true;

        /// <summary>
        /// Field delimiter (default ",").
        /// </summary>
        public string Delimiter { get; set; } = ",";
    }
}
