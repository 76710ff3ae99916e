/*
 * Holds one plotted measurement, meaning its setpoint, error and time, plus optional record
 * details copied from historical data.
 */
namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    using Cal2.DomainModel.HistoricalError;
    using System;

    public class SetPointMeasurement
    {
        public DateTime Time { get; set; }
        public double Setpoint { get; set; }
        public double Error { get; set; }
        public string Verifier { get; set; }
        public string ConsignationNo { get; set; }
        public string CertificateNo { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime UpdateDate { get; set; }

        /// <summary>
        /// Leaves the verifier, number and date details at their defaults: null strings and
        /// DateTime.MinValue.
        /// </summary>
        public SetPointMeasurement(double setpoint, double error, DateTime time)
        {
            Setpoint = setpoint;
            Error = error;
            Time = time;
        }

        /// <summary>
        /// The error comes from the caller, not from the historical record. Setpoint and time come
        /// from the record's Point.Value and TestingTime.
        /// </summary>
        public SetPointMeasurement(HistoricalData data, double error)
        {
            Setpoint = data.Point.Value;
            Error = error;
            Time = data.TestingTime;
            Verifier = data.Verifier;
            ConsignationNo = data.ConsignationNo;
            CertificateNo = data.CertificateNo;
            CreateDate = data.CreateDate;
            UpdateDate = data.UpdateDate;
        }
    }
}
