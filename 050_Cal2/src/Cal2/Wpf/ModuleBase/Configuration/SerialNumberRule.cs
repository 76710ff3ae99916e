/*
 * Defines the entry types of the serial-number configuration: serial fields, serial types,
 * prefix/suffix entries, identifiers and identifier styles. Each type stores its values through
 * the GetBackingValue and SetBackingValue extensions, keyed by the property expression. Each
 * declares PropertyChanged and shows its Name in ToString. SerialField also holds fixed field IDs
 * and the business-ID lists that IsRecordBusinessSFN and IsCertBusinessSFN test against.
 */
using Cal2.Core.Extensions;
using Cal2.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Cal2.Wpf.ModuleBase.Configuration
{
    public class SerialField : INotifyPropertyChanged, ISequencedObject
    {
        /// <summary>
        /// Fixed values compared against SerialFieldID. The IDs from here down to DUTNo are
        /// multiples of 100, while the six business IDs below have six digits.
        /// </summary>
        public const int FactoryNo = 100;
        public const int SampleNo = 200;
        public const int ConsignationNo = 300;
        public const int TaskNo = 400;
        public const int RecordNo = 500;
        public const int CertNo = 600;
        public const int ReserveNoOne = 700;
        public const int ReserceNoTwo = 800;
        public const int LabDeviceNo = 900;  
        public const int UUTScheduleNo = 1000;
        public const int ReferenceScheduleNo = 1100;
        public const int DUTNo = 1300; 
        
        /// <summary>
        /// These three certificate IDs and the three record IDs below are the only values the
        /// business-number lists are built from.
        /// </summary>
        public const int VerificationNo = 600200;
        public const int CalibrationNo = 600300;
        public const int TestNo = 600100;
        
        public const int CalTaskName = 1200;
        
        
        public const int VerificationRecordNo = 500200;
        public const int CalibrationRecordNo = 500300;
        public const int TestRecordNo = 500100;

        //计算编号的字段
        public static List<int> GetBusinessSerialFieldNos
        {
            get
            {
                // Returns a new list on each call: the three record IDs first, then the three
                // certificate IDs, six entries in all. Callers may change the result without
                // affecting later calls.
                List<int> nos = new List<int>();
                nos.AddRange(GetRecordBusinessSerialFieldNos);
                nos.AddRange(GetCerBusinessSerialFieldNos);
                return nos;
            }
        }

        //计算记录顺序号的字段
        public static List<int> GetRecordBusinessSerialFieldNos
        {
            get
            {
                // Holds test, calibration and verification record IDs in that order; a new list is
                // built each time.
                return new List<int>() { TestRecordNo, CalibrationRecordNo, VerificationRecordNo };
            }
        }

        //计算顺序号的字段
        public static List<int> GetCerBusinessSerialFieldNos
        {
            get
            {
                return new List<int>() { TestNo, CalibrationNo, VerificationNo };
            }
        }

        public bool IsRecordBusinessSFN
        {
            // Builds the record list on every read and checks membership. For example, 500200
            // gives true, while RecordNo (500) gives false, since only the three six-digit record
            // IDs are listed.
            get { return GetRecordBusinessSerialFieldNos.Contains(this.SerialFieldID); }
        }

        public bool IsCertBusinessSFN
        {
            // Same test against TestNo, CalibrationNo and VerificationNo, so CertNo (600) itself
            // gives false.
            get { return GetCerBusinessSerialFieldNos.Contains(this.SerialFieldID); }
        }

        #region Attributes
            /// <summary>
            /// Values go through the extension methods instead of a field declared in this class;
            /// the other entry types below store theirs the same way.
            /// </summary>
            public int SerialFieldID { get { return this.GetBackingValue(() => this.SerialFieldID); } set { this.SetBackingValue(() => this.SerialFieldID, value, false); } }

            public string Name { get { return this.GetBackingValue(() => this.Name); } set { this.SetBackingValue(() => this.Name, value, false); } }

            public int SerialTypeID { get { return this.GetBackingValue(() => this.SerialTypeID); } set { this.SetBackingValue(() => this.SerialTypeID, value, false); } }

            public int SequenceNumber { get { return this.GetBackingValue(() => this.SequenceNumber); } set { this.SetBackingValue(() => this.SequenceNumber, value, false); } }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Serial type entry with its own fixed IDs. SerialNumberHelper.GetSerialType finds one by the
    /// same kind of ID that SerialField.SerialTypeID holds.
    /// </summary>
    public class SerialType : INotifyPropertyChanged, ISequencedObject
    {
        public const int UUT = 100;
        public const int LABDEVICE = 200;
        public const int SCHEDULE = 300;
        public const int CAL_TASK = 400;

        #region Attributes
            public int SerialTypeID { get { return this.GetBackingValue(() => this.SerialTypeID); } set { this.SetBackingValue(() => this.SerialTypeID, value, false); } }

            public string Name { get { return this.GetBackingValue(() => this.Name); } set { this.SetBackingValue(() => this.Name, value, false); } }

            public int SequenceNumber { get { return this.GetBackingValue(() => this.SequenceNumber); } set { this.SetBackingValue(() => this.SequenceNumber, value, false); } }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Prefix or suffix entry that carries only an ID, a display name and a sequence number.
    /// </summary>
    public class PrefixSuffix : INotifyPropertyChanged, ISequencedObject
    {
        #region Attributes
            public int PrefixSuffixID { get { return this.GetBackingValue(() => this.PrefixSuffixID); } set { this.SetBackingValue(() => this.PrefixSuffixID, value, false); } }

            public string Name { get { return this.GetBackingValue(() => this.Name); } set { this.SetBackingValue(() => this.Name, value, false); } }

            public int SequenceNumber { get { return this.GetBackingValue(() => this.SequenceNumber); } set { this.SetBackingValue(() => this.SequenceNumber, value, false); } }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Identifier whose IdentifierStyleList holds its styles. SerialNumberHelper fills that list
    /// when loading and searches it in GetIdentifierStyle.
    /// </summary>
    public class Identifier : INotifyPropertyChanged, ISequencedObject
    {
        #region Attributes
            public int IdentifierID { get { return this.GetBackingValue(() => this.IdentifierID); } set { this.SetBackingValue(() => this.IdentifierID, value, false); } }

            public string Name { get { return this.GetBackingValue(() => this.Name); } set { this.SetBackingValue(() => this.Name, value, false); } }

            public System.Collections.ObjectModel.ObservableCollection<IdentifierStyle> IdentifierStyleList { get { return this.GetBackingValue(() => this.IdentifierStyleList); } set { this.SetBackingValue(() => this.IdentifierStyleList, value, false); } }

            public int SequenceNumber { get { return this.GetBackingValue(() => this.SequenceNumber); } set { this.SetBackingValue(() => this.SequenceNumber, value, false); } }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Style entry nested under an Identifier; lookups by its ID search the styles of every
    /// identifier, not one identifier only.
    /// </summary>
    public class IdentifierStyle : INotifyPropertyChanged, ISequencedObject
    {
        #region Attributes
            public int IdentifierStyleID { get { return this.GetBackingValue(() => this.IdentifierStyleID); } set { this.SetBackingValue(() => this.IdentifierStyleID, value, false); } }

            public string Name { get { return this.GetBackingValue(() => this.Name); } set { this.SetBackingValue(() => this.Name, value, false); } }

            public int SequenceNumber { get { return this.GetBackingValue(() => this.SequenceNumber); } set { this.SetBackingValue(() => this.SequenceNumber, value, false); } }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        public override string ToString()
        {
            return Name;
        }
    }
}
