/*
 * Pairs an Instrument with the data of one order entry, namely receipt date, business type, fee,
 * certificate and record numbers, customer, calibration date and the verifier and auditor.
 */
using System;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Instruments
{
    /// <summary>
    /// 委托单仪表
    /// </summary>
    public class OrderInstrument
    {
        private string _RestrictedCondition;

        public Instrument Instrument { get; set; }

        /// <summary>
        /// Kept apart from Instrument.ReceivedDate; nothing in this class copies one into the
        /// other.
        /// </summary>
        public DateTime? ReceivedDate { get; set; }

        public BusinessType BizType { get; set; }

        /// <summary>
        /// Held as a decimal, whereas Instrument.CalFee is a string.
        /// </summary>
        public decimal Fee { get; set; }

        public string CertNo { get; set; }

        public string RecordNo { get; set; }

        public string CustomerName { get; set; }

        public string RestrictedCondition
        {
            get { return _RestrictedCondition; }
            set { _RestrictedCondition = value; }
        }

        public DateTime? CalDate { get; set; }

        public string Verifier { get; set; }

        public string Auditor { get; set; }
    }
}
