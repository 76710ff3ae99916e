using System;

namespace Telveria.FW.ApplicationData
{
    /// <summary>
    /// A location row of tb_Location, shared by the instruments that name it.
    /// </summary>
    [Serializable]
    public class LocationData
    {
        public int Id { get; set; }

        public string Company { get; set; }

        public string Tag { get; set; }

        public string Description { get; set; }

        public DateTime UpdateDateTime { get; set; }

        public string Operator { get; set; }
    }
}
