/*
 * Holds one query condition as a list of field-type and value pairs; the list starts empty so
 * parameters can be added at once.
 */
using System.Collections.Generic;

namespace Cal2.DomainModel
{
    public class PluginUUTQueryParameter
    {
        public PluginUUTQueryFieldType FieldType { get; set; }
        public string Value { get; set; }

        public PluginUUTQueryParameter()
        {
        }

        public PluginUUTQueryParameter(PluginUUTQueryFieldType type, string value)
        {
            this.FieldType = type;
            this.Value = value;
        }
    }

    public class UUTQueryCondition
    {
        public List<PluginUUTQueryParameter> Parameters
        {
            get { return _Parameters; }
            set { _Parameters = value; }
        }

        /// <summary>
        /// Starts non-null, but the Parameters setter accepts any list, null included.
        /// </summary>
        private List<PluginUUTQueryParameter> _Parameters = new List<PluginUUTQueryParameter>();
    }
}
