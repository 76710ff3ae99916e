// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using Cal2.Core.Interfaces;

namespace Cal2.Core.Services
{
    /// <summary>
    /// Resolves what the loaded assemblies export with MEF attributes ([Export] and the
    /// framework's export attributes). The catalog covers this assembly and every loaded
    /// assembly that references it, including those loaded later; reading their types makes the
    /// first call to Instance slow.
    /// </summary>
    public sealed class ServiceLocator : IServiceLocator
    {
        private static readonly Lazy<ServiceLocator> _instance = new Lazy<ServiceLocator>(() => new ServiceLocator());

        private readonly object _sync = new object();
        private readonly List<Assembly> _assemblies = new List<Assembly>();
        private readonly AggregateCatalog _catalog = new AggregateCatalog();
        private readonly CompositionContainer _container;

        private ServiceLocator()
        {
            _container = new CompositionContainer(_catalog, true);
            AppDomain.CurrentDomain.AssemblyLoad += (sender, e) => AddAssembly(e.LoadedAssembly);
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                AddAssembly(assembly);
        }

        public static ServiceLocator Instance
        {
            get { return _instance.Value; }
        }

        /// <summary>
        /// Gives the exported value of the contract of T; throws when nothing exports it.
        /// </summary>
        public T Resolve<T>()
        {
            return _container.GetExportedValue<T>();
        }

        /// <summary>
        /// Fills the [Import] members of an object created outside MEF.
        /// </summary>
        internal void SatisfyImports(object part)
        {
            _container.SatisfyImportsOnce(part);
        }

        /// <summary>
        /// The assemblies the catalog covers, in the order they were added.
        /// </summary>
        internal Assembly[] Assemblies
        {
            get
            {
                lock (_sync)
                    return _assemblies.ToArray();
            }
        }

        /// <summary>
        /// Gives the value exported under the contract whose "Key" metadata is the key, or null.
        /// </summary>
        internal object Locate(string contractName, string key)
        {
            foreach (var export in _container.GetExports<object, IDictionary<string, object>>(contractName))
            {
                object exportKey;
                if (export.Metadata.TryGetValue("Key", out exportKey) && string.Equals(exportKey as string, key))
                    return export.Value;
            }
            return null;
        }

        /// <summary>
        /// The types of the assembly that could be loaded.
        /// </summary>
        internal static Type[] GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null).ToArray();
            }
        }

        private void AddAssembly(Assembly assembly)
        {
            if (assembly.IsDynamic || !UsesFramework(assembly))
                return;
            lock (_sync)
            {
                if (_assemblies.Contains(assembly))
                    return;
                _assemblies.Add(assembly);
            }
            Type[] parts = GetLoadableTypes(assembly)
                .Where(t => t.IsClass && !t.IsAbstract && t.IsDefined(typeof(ExportAttribute), false))
                .ToArray();
            if (parts.Length > 0)
                _catalog.Catalogs.Add(new TypeCatalog(parts));
        }

        private static bool UsesFramework(Assembly assembly)
        {
            Assembly framework = typeof(ServiceLocator).Assembly;
            if (assembly == framework)
                return true;
            string frameworkName = framework.GetName().Name;
            return assembly.GetReferencedAssemblies().Any(a => a.Name == frameworkName);
        }
    }
}
