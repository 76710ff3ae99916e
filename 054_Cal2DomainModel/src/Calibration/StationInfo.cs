/*
 * Stores the settings for one station: name, test solution ID, UUT type and details, business
 * type, and auto-reader settings. The properties do no validation or change notification, so it
 * serves only as a serializable settings record.
 */
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using System;

namespace Cal2.DomainModel.Calibration
{
    [Serializable]
    public class StationInfo
    {

        /// <summary>
        /// Stations start enabled, unlike StationSelectionInfo, whose Enabled flag starts false.
        /// </summary>
        public bool Enabled { get; set; } = true;


        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        private string _TestSolutionID;
        public string TestSolutionID
        {
            get { return _TestSolutionID; }
            set { _TestSolutionID = value; }
        }
        private UUTType _CurrentUUTType;
        public UUTType CurrentUUTType
        {
            get { return _CurrentUUTType; }
            set { _CurrentUUTType = value; }
        }

        private UUTBaseInfo _UUTInfo;
        public UUTBaseInfo UUTInfo
        {
            get { return _UUTInfo; }
            set { _UUTInfo = value; }
        }

        /// <summary>
        /// 业务类型
        /// </summary>
        public BusinessType BusinessType { get; set; }=BusinessType.Default;

        private bool _IsAutoReader;

        /// <summary>
        /// Stored separately from ReaderSN; nothing here requires a serial number when auto reading
        /// is on.
        /// </summary>
        public bool IsAutoReader
        {
            get { return _IsAutoReader; }
            set { _IsAutoReader = value; }
        }

        private string _ReaderSN;

        public string ReaderSN
        {
            get { return _ReaderSN; }
            set { _ReaderSN = value; }
        }



    }
}
