// Stand-in for the endpoint of SwaggerWcf (Swagger documents for WCF REST services), which no
// registry here serves. It serves swagger.json (Swagger 2.0), built from the info and security
// definitions given to Configure and from the services of the loaded assemblies that carry
// [SwaggerWcf]: one operation for each WebGet/WebInvoke operation of their contracts, with the
// tags of [SwaggerWcfTag], leaving out [SwaggerWcfHidden]. The Swagger UI pages that the real
// library embeds are not carried: any other file answers 404.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SwaggerWcf.Attributes;
using SwaggerWcf.Models;

namespace SwaggerWcf
{
    /// <summary>
    /// The contract of the document endpoint.
    /// </summary>
    [ServiceContract]
    public interface ISwaggerWcfEndpoint
    {
        /// <summary>
        /// The Swagger document.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/swagger.json", BodyStyle = WebMessageBodyStyle.Bare)]
        Stream GetSwaggerFile();

        /// <summary>
        /// Any other file under the endpoint.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/{*content}", BodyStyle = WebMessageBodyStyle.Bare)]
        Stream StaticContent(string content);
    }

    /// <summary>
    /// The document endpoint.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class SwaggerWcfEndpoint : ISwaggerWcfEndpoint
    {
        private static Info _info;
        private static SecurityDefinitions _securityDefinitions;

        /// <summary>
        /// Sets the info block and security definitions of the document.
        /// </summary>
        public static void Configure(Info info, SecurityDefinitions securityDefinitions = null)
        {
            _info = info;
            _securityDefinitions = securityDefinitions;
        }

        /// <summary>
        /// The Swagger document as JSON.
        /// </summary>
        public Stream GetSwaggerFile()
        {
            if (WebOperationContext.Current != null)
            {
                WebOperationContext.Current.OutgoingResponse.ContentType = "application/json";
            }
            string json = BuildDocument().ToString(Formatting.Indented);
            return new MemoryStream(Encoding.UTF8.GetBytes(json));
        }

        /// <summary>
        /// Other files: swagger.json is served, the UI pages are not carried here.
        /// </summary>
        public Stream StaticContent(string content)
        {
            if (string.Equals(content, "swagger.json", StringComparison.OrdinalIgnoreCase))
            {
                return GetSwaggerFile();
            }
            if (WebOperationContext.Current != null)
            {
                WebOperationContext.Current.OutgoingResponse.StatusCode = HttpStatusCode.NotFound;
            }
            return new MemoryStream();
        }

        /// <summary>
        /// Builds the document from the configuration and the [SwaggerWcf] services.
        /// </summary>
        public static JObject BuildDocument()
        {
            var doc = new JObject { ["swagger"] = "2.0" };
            var info = new JObject
            {
                ["title"] = _info?.Title ?? string.Empty,
                ["version"] = _info?.Version ?? string.Empty,
            };
            if (_info?.Description != null)
            {
                info["description"] = _info.Description;
            }
            if (_info?.Contact != null)
            {
                info["contact"] = new JObject { ["name"] = _info.Contact.Name };
            }
            doc["info"] = info;

            var paths = new JObject();
            var tags = new JArray();
            foreach (Type service in FindServices())
            {
                string servicePath = "/" + service.GetCustomAttribute<SwaggerWcfAttribute>().ServicePath.Trim('/');
                var serviceTags = service.GetCustomAttributes<SwaggerWcfTagAttribute>().ToList();
                foreach (Type contract in service.GetInterfaces().Where(i => i.GetCustomAttribute<ServiceContractAttribute>() != null))
                {
                    InterfaceMapping map = service.GetInterfaceMap(contract);
                    for (int i = 0; i < map.InterfaceMethods.Length; i++)
                    {
                        MethodInfo declared = map.InterfaceMethods[i];
                        MethodInfo implemented = map.TargetMethods[i];
                        if (declared.GetCustomAttribute<OperationContractAttribute>() == null
                            || declared.GetCustomAttribute<SwaggerWcfHiddenAttribute>() != null
                            || implemented.GetCustomAttribute<SwaggerWcfHiddenAttribute>() != null)
                        {
                            continue;
                        }
                        string template;
                        string method;
                        var get = declared.GetCustomAttribute<WebGetAttribute>();
                        var invoke = declared.GetCustomAttribute<WebInvokeAttribute>();
                        if (get != null)
                        {
                            template = get.UriTemplate;
                            method = "get";
                        }
                        else if (invoke != null)
                        {
                            template = invoke.UriTemplate;
                            method = (invoke.Method ?? "POST").ToLowerInvariant();
                        }
                        else
                        {
                            continue;
                        }

                        var operationTags = implemented.GetCustomAttributes<SwaggerWcfTagAttribute>().Concat(serviceTags).ToList();
                        foreach (var tag in operationTags.Where(t => !t.HideFromSpec))
                        {
                            if (!tags.Any(t => (string)t["name"] == tag.TagName))
                            {
                                tags.Add(new JObject { ["name"] = tag.TagName });
                            }
                        }

                        // The query part of the UriTemplate is cut off here rather than turned
                        // into query parameters, and path segments such as {id} stay in the path
                        // without any parameter entries.
                        string path = servicePath + "/" + (template ?? declared.Name).Split('?')[0].TrimStart('/');
                        var pathItem = paths[path] as JObject ?? new JObject();
                        // Every operation gets the same fixed consumes and produces and a single
                        // 200 "OK" response, with no parameters and no model definitions. The real
                        // SwaggerWcf builds parameters, responses and definitions from the method
                        // signature and its SwaggerWcf attributes.
                        pathItem[method] = new JObject
                        {
                            ["tags"] = new JArray(operationTags.Select(t => t.TagName).Distinct()),
                            ["operationId"] = service.Name + "_" + declared.Name,
                            ["consumes"] = new JArray("application/json"),
                            ["produces"] = new JArray("application/json"),
                            ["responses"] = new JObject { ["200"] = new JObject { ["description"] = "OK" } },
                        };
                        paths[path] = pathItem;
                    }
                }
            }
            doc["tags"] = tags;
            doc["paths"] = paths;

            if (_securityDefinitions != null && _securityDefinitions.Count > 0)
            {
                var definitions = new JObject();
                foreach (var pair in _securityDefinitions)
                {
                    // Only type, name, in and description are copied into each scheme.
                    // SwaggerWcf's OAuth2 settings (flow, authorization and token URLs, scopes)
                    // are not written by this stub.
                    var scheme = new JObject { ["type"] = pair.Value.Type };
                    if (pair.Value.Name != null)
                    {
                        scheme["name"] = pair.Value.Name;
                    }
                    if (pair.Value.In != null)
                    {
                        scheme["in"] = pair.Value.In;
                    }
                    if (pair.Value.Description != null)
                    {
                        scheme["description"] = pair.Value.Description;
                    }
                    definitions[pair.Key] = scheme;
                }
                doc["securityDefinitions"] = definitions;
            }
            return doc;
        }

        /// <summary>
        /// The classes of the loaded assemblies that carry [SwaggerWcf], ordered by name.
        /// </summary>
        private static Type[] FindServices()
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic)
                .SelectMany(a =>
                {
                    try
                    {
                        return a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException ex)
                    {
                        return ex.Types.Where(t => t != null).ToArray();
                    }
                })
                .Where(t => t.IsClass && t.GetCustomAttribute<SwaggerWcfAttribute>() != null)
                .OrderBy(t => t.FullName, StringComparer.Ordinal)
                .ToArray();
        }
    }
}
