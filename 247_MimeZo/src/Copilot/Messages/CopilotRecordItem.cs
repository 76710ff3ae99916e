/*
 * Models the record posted to Copilot for one test. Its Info block holds conditions, people,
 * standards and bilingual text, with small nested types for each array. UpdateFromDut copies the
 * business type and environment readings from a DUT into Info, creating Info first if it is
 * missing.
 */
using System;

namespace MimeZo.Copilot.Messages
{
    /// <summary>
    /// Copilot Post 的测试记录项
    /// </summary>
    public class CopilotRecordItem
    {
        public string AnalyticalModel { get; set; }

        public string ApiProxyProfile { get; set; }

        /// <summary>
        /// Declared as object, so a result of any shape can be assigned without a fixed type.
        /// </summary>
        public Object DataResults { get; set; }

        public string Id { get; set; }
        public Info Info { get; set; }

        /// <summary>
        /// Merges rather than overwrites: a field is copied only when the DUT value is non-empty,
        /// so a null or empty DUT value keeps whatever Info already held. A null dut leaves the
        /// record untouched.
        /// </summary>
        public void UpdateFromDut(Dto.DUT dut)
        {
            if (dut == null)
                return;

            // Created on demand so that a record built without Info can still be filled.
            if (this.Info == null)
            {
                this.Info = new Info();
            }

            if (!string.IsNullOrEmpty(dut.ExtendedBusinessType))
                this.Info.CheckType = dut.ExtendedBusinessType;

            if (!string.IsNullOrEmpty(dut.ExtendedEnvironmentTemperature))
            {
                string temperature = dut.ExtendedEnvironmentTemperature;
                this.Info.Temperature = temperature;
            }

            if (!string.IsNullOrEmpty(dut.ExtendedEnvironmentHumidity))
            {
                string humidity = dut.ExtendedEnvironmentHumidity;
                // The single humidity reading is written to both RelativeHumidity and Humidity, so
                // the two stay equal after this call; for example, "55" sets both to "55".
                this.Info.RelativeHumidity = dut.ExtendedEnvironmentHumidity;
                this.Info.Humidity = dut.ExtendedEnvironmentHumidity;
            }
        }
    }

    /// <summary>
    /// Every field is a string or an array of small ID/name types, so values such as Temperature
    /// and Humidity travel as text with no unit or range check here.
    /// </summary>
    public class Info
    {
        public string Accuracy { get; set; }
        public string AtmosphericPressure { get; set; }
        public string CalibrationDate { get; set; }
        public string CheckAddress { get; set; }
        public string CheckType { get; set; }
        /// <summary>
        /// Cn and En hold parallel customer, equipment, location, manufacturer, condition and
        /// conclusion texts; En adds EnCustomer.
        /// </summary>
        public Cn Cn { get; set; }
        public string DueDate { get; set; }
        public En En { get; set; }
        public string Humidity { get; set; }
        public Inspector[] Inspector { get; set; }
        public string ManagementNum { get; set; }
        public MeteringStandard[] MeteringStandard { get; set; }
        public MeteringStandardInstrument[] MeteringStandardInstrument { get; set; }
        public string Model { get; set; }
        public string Note { get; set; }
        public string Others { get; set; }
        public string Period { get; set; }
        public string Range { get; set; }
        public string RelativeHumidity { get; set; }

        /// <summary>
        /// 小样本检定规程代码
        /// </summary>
        public string SampleId { get; set; }

        public string SerialNum { get; set; }
        public StandardNorm[] StandardNorms { get; set; }
        public string TaskId { get; set; }
        public string Temperature { get; set; }
        public Verifier[] Verifier { get; set; }
    }

    public class Cn
    {
        public string Conclusion { get; set; }
        public string Customer { get; set; }
        public string Equipment { get; set; }
        public string InstrumentCondition { get; set; }
        public string Location { get; set; }
        public string Manufacturer { get; set; }
        public string UnqualifiedCause { get; set; }
    }

    public class En
    {
        public string Conclusion { get; set; }
        public string EnCustomer { get; set; }
        public string Customer { get; set; }
        public string Equipment { get; set; }
        public string InstrumentCondition { get; set; }
        public string Location { get; set; }
        public string Manufacturer { get; set; }
        public string UnqualifiedCause { get; set; }
    }

    public class Inspector
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class MeteringStandard
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string SerialNumber { get; set; }
    }

    public class MeteringStandardInstrument
    {
        public string FactoryNo { get; set; }
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class StandardNorm
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class Verifier
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
