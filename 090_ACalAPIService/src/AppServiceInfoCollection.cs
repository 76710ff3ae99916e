/*
 * Configuration collection of AppServiceInfo elements keyed by ServiceID with case-insensitive key
 * comparison, with lookup by id, add, clear and remove.
 */
using System.Configuration;
using System;

namespace ACalAPIService
{
    [ConfigurationCollection(typeof(AppServiceInfo))]
    public class AppServiceInfoCollection : ConfigurationElementCollection
    {
        /// <summary>
        /// OrdinalIgnoreCase makes ids that differ only in letter case the same key, for example
        /// "svc1" and "SVC1".
        /// </summary>
        public AppServiceInfoCollection() : base(StringComparer.OrdinalIgnoreCase) { }

        /// <summary>
        /// BaseGet returns null when no element has that ServiceID.
        /// </summary>
        public AppServiceInfo this[string name] => (AppServiceInfo)BaseGet(name);

        protected override ConfigurationElement CreateNewElement() => new AppServiceInfo();

        /// <summary>
        /// The key of each element is its ServiceID, so lookups and removals go by that id.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element) => ((AppServiceInfo)element).ServiceID;

        public void Add(AppServiceInfo setting) => BaseAdd(setting);

        public void Clear() => BaseClear();

        public void Remove(string name) => BaseRemove(name);
    }
}
