using System;

namespace Telveria.FW.ApplicationData
{
    /// <summary>
    /// A customer row of tb_Customer, shared by the instruments that name it.
    /// </summary>
    [Serializable]
    public class CustomerData
    {
        public int Id { get; set; }

        public string Tag { get; set; }

        public string Address { get; set; }

        public string PhoneNumber { get; set; }

        public string FaxNumber { get; set; }

        public string ContactPerson { get; set; }

        public string Description { get; set; }

        public DateTime UpdateDateTime { get; set; }

        public string Operator { get; set; }
    }
}
