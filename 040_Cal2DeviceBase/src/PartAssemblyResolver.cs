using System;
using System.Reflection;

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Lets the compiler emit a module initializer on net48, which does not ship this attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace Cal2.Device.Base
{
    /// <summary>
    /// Device types, communication libraries and serialized objects are named by assembly-qualified
    /// strings such as "Cal2.Device.P26.ConST211A, Cal2.Device.P26", kept in code and in the
    /// database. Those per-part assemblies now stand in this one library, so a request for one of
    /// them is answered with this assembly.
    /// </summary>
    internal static class PartAssemblyResolver
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Register()
        {
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                string name = new AssemblyName(args.Name).Name;
                if ((name.StartsWith("Cal2.") || name.StartsWith("Selbera.") || name.StartsWith("Telveria."))
                    && !name.EndsWith(".resources") && !name.EndsWith(".XmlSerializers"))
                {
                    return typeof(PartAssemblyResolver).Assembly;
                }
                return null;
            };
        }
    }
}
