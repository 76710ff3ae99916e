/*
 * Holds one error value taken from a historical error record, together with the identity and
 * reference point of that record. Callers first construct it, usually with the full constructor
 * that fills the record fields, and then call Add to set the error value, its unit, an optional
 * percentage and the channel number. Until Add runs, ErrorValue is 0, ErrorUnit is null,
 * ErrorPercentage is null and ChannelNumber is 0. Neither method sets Tolerance or
 * TolerancePercentage, so callers assign them directly through the properties.
 */
using System;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;

namespace Cal2.DomainModel.HistoricalError
{
    /// <summary>
    ///     历史误差表中某一条记录的误差值
    /// </summary>
    public class HistoricalData
    {
        #region Members

        /// <summary>
        ///     记录编号序列
        /// </summary>
        public string RecordNo { get; set; }

        /// <summary>
        ///     记录的标识，跟着记录编号存储在HistoricalErrorContent中
        /// </summary>
        public string RecordID { get; set; }

        /// <summary>
        ///     执行校准的时间
        /// </summary>
        public DateTime TestingTime { get; set; }

        /// <summary>
        ///     类型
        /// </summary>
        public TestItemType ItemType { get; set; }

        /// <summary>
        ///     取值，标准器的取值
        /// </summary>
        public PhysicalQuantity Point { get; set; }

        /// <summary>
        ///     记录校准人员
        /// </summary>
        public string Verifier { get; set; }

        /// <summary>
        ///     送检单位
        /// </summary>
        public string ConsignationNo { get; set; }

        /// <summary>
        ///     存储证书编号
        /// </summary>
        public string CertificateNo { get; set; }

        /// <summary>
        ///     记录创建时间
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        ///     记录更新时间
        /// </summary>
        public DateTime UpdateDate { get; set; }

        /// <summary>
        ///     通道号或数据位号,
        /// 通道、电流表示数值时，表示数据位数（第几位）；电池表示数值时表示通道号
        /// 当数据与取值为一对一的关系时，通道号为0
        /// </summary>
        public int ChannelNumber { get; set; }

        /// <summary>
        ///     误差值，绝对误差
        /// </summary>
        public double ErrorValue { get; set; }

        /// <summary>
        ///     误差值的单位
        /// </summary>
        public string ErrorUnit { get; set; }

        /// <summary>
        ///     误差百分比
        /// </summary>
        public double? ErrorPercentage { get; set; }

        /// <summary>
        ///     记录的该误差，对应的检定依据的允许误差值。
        /// </summary>
        public ToleranceValue Tolerance { get; set; }

        /// <summary>
        ///     记录的该误差，对应的检定依据的允许误差百分比。
        /// </summary>
        public ToleranceValue TolerancePercentage { get; set; }

        #endregion Members

        #region Methods

        public HistoricalData()
        {
        }

        /// <summary>
        /// Fills the record fields but not the error fields, which Add sets afterwards. The value
        /// and unit of the reference point arrive as two arguments and are stored together as a
        /// single PhysicalQuantity.
        /// </summary>
        public HistoricalData(string recordNo, string recordID, DateTime testingTime, TestItemType itemType,
                              double pointValue,
                              string pointUnit, string verifier, string consignationNo, string certificateNo,
                              DateTime createDate, DateTime updateDate)
            : this()
        {
            RecordNo = recordNo;
            RecordID = recordID;
            TestingTime = testingTime;
            ItemType = itemType;
            // Builds the point from its two parts; for example pointValue 10 and pointUnit "MPa"
            // give a Point of 10 MPa.
            Point = new PhysicalQuantity(pointValue, pointUnit);
            Verifier = verifier;
            ConsignationNo = consignationNo;
            CertificateNo = certificateNo;
            CreateDate = createDate;
            UpdateDate = updateDate;
        }

        /// <summary>
        /// Each call overwrites the four error fields rather than adding to them, so a second call
        /// keeps only its own values. With the defaults, Add(0.02, "MPa") leaves ErrorPercentage
        /// null and ChannelNumber 0, the number that ChannelNumber's own documentation gives for
        /// data that match their point one to one.
        /// </summary>
        public void Add(double value, string unit, double? percentage = null, int no = 0)
        {
            ErrorValue = value;
            ErrorUnit = unit;
            ErrorPercentage = percentage;
            // The optional no argument goes to ChannelNumber, which is a data position or a
            // channel depending on what is measured.
            ChannelNumber = no;
        }

        #endregion Methods
    }
}
