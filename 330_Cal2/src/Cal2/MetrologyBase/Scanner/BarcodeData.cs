/*
 * Carries one scanned barcode's text with integer type and subtype codes and an optional UUTType.
 * It exposes those codes again as ScannerDataType, ScannerDataSubType and LabDeviceQRType by
 * calling their Parse methods on each read. The setters are plain assignments without
 * SetPropertyValue.
 */
using Cal2.Wpf.ModuleBase;

namespace Cal2.MetrologyBase.Scanner
{
    public class BarCodeData : MeasureValue.MeasureValueBase
    {
        private int _TypeID;
        private int _SubTypeID;
        private UUTType _ScannerUUTType;
        private string _Data;

        /// <summary>
        /// TypeID and SubTypeID stay at 0 and ScannerUUTType at its default.
        /// </summary>
        public BarCodeData(string data)
        {
            this._Data = data;
        }

        public BarCodeData(int typeID, int subTypeID, string data)
        {
            this._TypeID = typeID;
            this._SubTypeID = subTypeID;
            this._Data = data;
        }

        public BarCodeData(int typeID, int subTypeID, string data, UUTType scannerUUTType)
        {
            this._TypeID = typeID;
            this._SubTypeID = subTypeID;
            this._Data = data;
            this._ScannerUUTType = scannerUUTType;
        }

        public int TypeID
        {
            get { return _TypeID; }
            set { this._TypeID = value; }
        }

        /// <summary>
        /// Parsed from TypeID on every read. Setting it stores only value.TypeID, so nothing else
        /// from the assigned value is kept.
        /// </summary>
        public ScannerDataType ScannerDataType
        {
            get { return ScannerDataType.Parse(this.TypeID); }
            set { this.TypeID = value.TypeID; }
        }

        public int SubTypeID
        {
            get { return this._SubTypeID; }
            set { this._SubTypeID = value; }
        }

        public ScannerDataSubType ScannerDataSubType
        {
            get { return ScannerDataSubType.Parse(this.SubTypeID); }
            set { this.SubTypeID = value.SubTypeID; }
        }

        /// <summary>
        /// Shares the single SubTypeID integer with ScannerDataSubType, reading it as a
        /// LabDeviceQRType. The setter writes the assigned value's TypeID into SubTypeID, so a
        /// write through either subtype property changes what both return.
        /// </summary>
        public LabDeviceQRType ScannerLabDeviceSubType
        {
            get { return LabDeviceQRType.Parse(this.SubTypeID); }
            set { this.SubTypeID = value.TypeID; }
        }

        public UUTType ScannerUUTType
        {
            get { return this._ScannerUUTType; }
            set { this._ScannerUUTType = value; }
        }

        public string Data
        {
            get { return _Data; }
            set { this._Data = value; }
        }

        /// <summary>
        /// No constructor sets this; it stays null until a caller assigns it.
        /// </summary>
        public object Sender { get; set; }

    }
}
