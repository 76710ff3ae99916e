/*
 * Describes one reference instrument: model, serial number, manufacturer and operator as text,
 * status and classification, certificate number, accuracy text, expiry date and two forms of
 * version information. Every member except ToString stores what callers assign without checks.
 * ToString returns SerialNumber, so a reference appears by that value when shown as text.
 */
using System;
using Telveria.FW.Common;

namespace Telveria.FW.ApplicationData
{
    [Serializable]
    public class ReferenceData
    {
        #region Member variables

        private int _referenceID;
        private string _model;
        private string _serialNumber;
        /// <summary>
        /// Plain text here, unlike InstrumentData, where the manufacturer is a ManufacturerData
        /// object. Nothing in these classes converts between the two forms.
        /// </summary>
        private string _manufacturer;
        private string _operator;
        private InstrumentStatusEnum _status;
        private ClassificationEnum _classification;
        private string _certificateSN;
        private string _remarks;
        /// <summary>
        /// Free text, with no numeric parsing or unit handling in this class.
        /// </summary>
        private string _accuracy;
        /// <summary>
        /// Nothing here compares it with the current date. A value that is never set stays
        /// DateTime.MinValue.
        /// </summary>
        private DateTime _expires;
        /// <summary>
        /// Independent of ReferenceVersion; setting one does not update the other.
        /// </summary>
        private string _firewareVersion;
        private ReferenceVersionStruct referenceVersion;
        private DateTime _updateDateTime;

        #endregion Member variables

        #region Properties

        public int ReferenceID
        {
            get
            {
                return _referenceID;
            }
            set
            {
                _referenceID = value;
            }
        }


        public string Model
        {
            get
            {
                return _model;
            }
            set
            {
                _model = value;
            }
        }


        public string SerialNumber
        {
            get
            {
                return _serialNumber;
            }
            set
            {
                _serialNumber = value;
            }
        }


        public string Manufacturer
        {
            get
            {
                return _manufacturer;
            }
            set
            {
                _manufacturer = value;
            }
        }


        public string Operator
        {
            get
            {
                return _operator;
            }
            set
            {
                _operator = value;
            }
        }


        public InstrumentStatusEnum Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }


        public ClassificationEnum Classification
        {
            get
            {
                return _classification;
            }
            set
            {
                _classification = value;
            }
        }


        public string CertificateSN
        {
            get
            {
                return _certificateSN;
            }
            set
            {
                _certificateSN = value;
            }
        }


        public string Remarks
        {
            get
            {
                return _remarks;
            }
            set
            {
                _remarks = value;
            }
        }


        public string Accuracy
        {
            get
            {
                return _accuracy;
            }
            set
            {
                _accuracy = value;
            }
        }


        public DateTime Expires
        {
            get
            {
                return _expires;
            }
            set
            {
                _expires = value;
            }
        }


        public string FirewareVersion
        {
            get
            {
                return _firewareVersion;
            }
            set
            {
                _firewareVersion = value;
            }
        }

        public ReferenceVersionStruct ReferenceVersion
        {
            get
            {
                return referenceVersion;
            }
            set
            {
                referenceVersion = value;
            }
        }

        public DateTime UpdateDateTime
        {
            get
            {
                return _updateDateTime;
            }
            set
            {
                _updateDateTime = value;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns SerialNumber as stored, so a null serial number gives a null label.
        /// </summary>
        public override string ToString()
        {
            return SerialNumber;
        }

        #endregion Methods
    }
}
