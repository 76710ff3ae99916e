// Stand-in for the attributes of SwaggerWcf (Swagger documents for WCF REST services), which no
// registry here serves. SwaggerWcfEndpoint reads them to build the document.
using System;

namespace SwaggerWcf.Attributes
{
    /// <summary>
    /// Marks a service class to document, with the path it is hosted at.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class SwaggerWcfAttribute : Attribute
    {
        /// <summary>
        /// Initializes the attribute with the service path.
        /// </summary>
        public SwaggerWcfAttribute(string servicePath)
        {
            ServicePath = servicePath;
        }

        /// <summary>
        /// The path the service is hosted at, e.g. "ACal/DUTService".
        /// </summary>
        public string ServicePath { get; }
    }

    /// <summary>
    /// The title and version of a documented service.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class SwaggerWcfServiceInfoAttribute : Attribute
    {
        /// <summary>
        /// Initializes the attribute with title and version.
        /// </summary>
        public SwaggerWcfServiceInfoAttribute(string title, string version)
        {
            Title = title;
            Version = version;
        }

        /// <summary>
        /// The service title.
        /// </summary>
        public string Title { get; }

        /// <summary>
        /// The service version.
        /// </summary>
        public string Version { get; }
    }

    /// <summary>
    /// Puts an operation (or every operation of a service) under a tag of the document.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
    public class SwaggerWcfTagAttribute : Attribute
    {
        /// <summary>
        /// Initializes the attribute with the tag name; hideFromSpec leaves the tag out of the
        /// document's tag list.
        /// </summary>
        public SwaggerWcfTagAttribute(string name, bool hideFromSpec = false)
        {
            TagName = name;
            HideFromSpec = hideFromSpec;
        }

        /// <summary>
        /// The tag.
        /// </summary>
        public string TagName { get; }

        /// <summary>
        /// Whether the tag stays out of the document's tag list.
        /// </summary>
        public bool HideFromSpec { get; }
    }

    /// <summary>
    /// Leaves an operation out of the document.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false)]
    public class SwaggerWcfHiddenAttribute : Attribute
    {
    }
}
