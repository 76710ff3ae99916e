/*
 * Maps one entry of the AppServiceConfigs section to typed properties. InitializeService uses
 * ServiceID in the host URI, TypeName to find the service class and Enabled to skip entries. All
 * values are stored and read through the element's indexer as text.
 */
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.Wpf.ModuleBase.Localization;
using System.Configuration;
using System.ServiceModel;

namespace ACalAPIService
{
    public class AppServiceInfo : ConfigurationElement
    {
        [ConfigurationProperty("ServiceID", IsRequired = true)]
        public string ServiceID
        {
            get { return this["ServiceID"].ToString(); }
            set { this["ServiceID"] = value; }
        }

        [ConfigurationProperty("ServiceIndex", IsRequired = true)]
        public int ServiceIndex
        {
            get
            {
                int index;
                // An index that does not parse as an int reads as 1000000 instead of throwing.
                if (!int.TryParse(this["ServiceIndex"].ToString(), out index))
                {
                    index = 1000000;
                }

                return index;
            }
            set { this["ServiceIndex"] = value.ToString(); }
        }

        [ConfigurationProperty("TypeName", IsRequired = true)]
        public string TypeName
        {
            get { return this["TypeName"].ToString(); }
            set { this["TypeName"] = value; }
        }

        [ConfigurationProperty("Enabled", IsRequired = true)]
        public bool Enabled
        {
            get
            {
                bool result = true;
                // Any text that bool.TryParse rejects reads as true. Only a value such as "false"
                // (in any letter case) disables the entry.
                if (!bool.TryParse(this["Enabled"].ToString(), out result))
                {
                    result = true;
                }

                return result;
            }
            set { this["Enabled"] = value; }
        }

        public override string ToString()
        {
            return ServiceID;
        }
    }
}
