using System;

namespace Telveria.FW.ApplicationData
{
    /// <summary>
    /// A temperature unit row of tb_M_TemperatureUnit; Tag holds the unit's Name column.
    /// </summary>
    [Serializable]
    public class TemperatureUnit
    {
        public int ID { get; set; }

        public string Tag { get; set; }

        public string Description { get; set; }

        public DateTime UpdateDateTime { get; set; }

        public string Operator { get; set; }
    }
}
