/*
 * Configuration section exposing one unnamed default collection of AppServiceInfo elements, read
 * through KeyValues.
 */
using System.Configuration;

namespace ACalAPIService
{
    public class AppServiceConfigurationSection : ConfigurationSection
    {
        /// <summary>
        /// Describes the default collection property with an empty name, type
        /// AppServiceInfoCollection, no default value and the IsDefaultCollection option; the
        /// getter indexes the base store with this object.
        /// </summary>
        private static readonly ConfigurationProperty s_property = new ConfigurationProperty(string.Empty, typeof(AppServiceInfoCollection), null, ConfigurationPropertyOptions.IsDefaultCollection);

        [ConfigurationProperty("", Options = ConfigurationPropertyOptions.IsDefaultCollection)]
        public AppServiceInfoCollection KeyValues
        {
            get
            {
                return (AppServiceInfoCollection)base[s_property];
            }
        }


    }
}
