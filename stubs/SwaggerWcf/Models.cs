// Stand-in for the document models of SwaggerWcf (Swagger documents for WCF REST services), which
// no registry here serves: the document's info block and its security definitions.
using System.Collections.Generic;

namespace SwaggerWcf.Models
{
    /// <summary>
    /// The info block of the document.
    /// </summary>
    public class Info
    {
        /// <summary>
        /// The API title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// The API description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The API version.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// The contact.
        /// </summary>
        public InfoContact Contact { get; set; }
    }

    /// <summary>
    /// The contact of the info block.
    /// </summary>
    public class InfoContact
    {
        /// <summary>
        /// The contact name.
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// One security scheme of the document.
    /// </summary>
    public class SecurityAuthorization
    {
        /// <summary>
        /// The scheme type, e.g. "apiKey".
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// The header or query parameter name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Where the key goes: "header" or "query".
        /// </summary>
        public string In { get; set; }

        /// <summary>
        /// The description.
        /// </summary>
        public string Description { get; set; }
    }

    /// <summary>
    /// The security schemes of the document, by name.
    /// </summary>
    public class SecurityDefinitions : Dictionary<string, SecurityAuthorization>
    {
    }
}
