/*
 * Names one group of reference configurations with a numeric ID; ToString returns the Name, so
 * bound lists show the group name.
 */
using System.Collections.Generic;

namespace Cal2.Wpf.ModuleBase.Configuration
{
    public class ReferenceClassification
    {
        public int ClassID { get; set; }

        public string Name { get; set; }

        public List<ReferenceConfig> ReferenceConfigs { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
