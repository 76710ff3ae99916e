/*
 * Builds the catalogue of fields that can make up an exported calibration record or certificate
 * file name. Each field carries an ID, a display name and a value slot. The record class creates
 * every field in its constructor, taking names from localized strings or from the numbering
 * settings in GlobalParam, and files each one in a dictionary keyed by ID through
 * RegisterOrUpdate. Callers then list the registered fields with GetAllFields or look one up with
 * TryGetField. The certificate subclass runs that same constructor first, then registers its
 * certificate number under the ID already used by the record number, so that entry is replaced,
 * and makes it the default.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Business.ExportFileName
{
    /// <summary>
    /// One selectable name part: ID is the key the owning collection files it under, Name is the
    /// text captured when the collection is built, and Value is an untyped slot that nothing here
    /// sets.
    /// </summary>
    public class ExportFileNameField
    {
        private string _ID;

        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private string _Name;

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private Object _Value;

        public Object Value
        {
            get { return _Value; }
            set { _Value = value; }
        }
    }

    /// <summary>
    /// Holds the fields shared by calibration records and certificates. Each field is kept twice:
    /// in its own property, which is set once construction ends, and in _FieldDict, which holds
    /// only the registered ones. A lookup by ID can therefore miss a field that its property still
    /// exposes.
    /// </summary>
    public class ExportFileNameFieldsCalibrationRecord
    {
        /// <summary>
        /// Maps field ID to field, with one entry per ID, because RegisterOrUpdate overwrites on a
        /// repeated ID.
        /// </summary>
        private Dictionary<string, ExportFileNameField> _FieldDict { get; set; }

        #region 公用属性, 在证书和记录中都有的字段
        /// <summary>
        /// Registered under its empty ID like any other field, so it appears in GetAllFields and
        /// TryGetField with an empty id returns it.
        /// </summary>
        private ExportFileNameField _Empty;
        public ExportFileNameField Empty
        {
            get { return _Empty; }
            private set { _Empty = value; }
        }

        private ExportFileNameField _Default;
        /// <summary>
        /// Field used when no other is chosen. It is virtual with a protected setter so the
        /// certificate subclass can redirect it; because the base constructor assigns through this
        /// property, on a certificate instance that assignment already lands in the subclass's
        /// storage.
        /// </summary>
        public virtual ExportFileNameField Default
        {
            get { return _Default; }
            protected set { _Default = value; }
        }
        
        private ExportFileNameField _CalibrationRecordNumber;
        public ExportFileNameField CalibrationRecordNumber
        {
            get { return _CalibrationRecordNumber; }
            private set { _CalibrationRecordNumber = value; }
        }

        private ExportFileNameField _CalibrationDate;
        public ExportFileNameField CalibrationDate
        {
            get { return _CalibrationDate; }
            private set { _CalibrationDate = value; }
        }

        private ExportFileNameField _FactoryNo;
        public ExportFileNameField FactoryNo
        {
            get { return _FactoryNo; }
            private set { _FactoryNo = value; }
        }

        private ExportFileNameField _SampleNo;
        public ExportFileNameField SampleNo
        {
            get { return _SampleNo; }
            private set { _SampleNo = value; }
        }

        private ExportFileNameField _ConsignationNo;
        public ExportFileNameField ConsignationNo
        {
            get { return _ConsignationNo; }
            private set { _ConsignationNo = value; }
        }

        private ExportFileNameField _DUTNo;
        public ExportFileNameField DUTNo
        {
            get { return _DUTNo; }
            private set { _DUTNo = value; }
        }

        private ExportFileNameField _ReserveNoOne;
        public ExportFileNameField ReserveNoOne
        {
            get { return _ReserveNoOne; }
            private set { _ReserveNoOne = value; }
        }

        private ExportFileNameField _ReserveNoTwo;
        public ExportFileNameField ReserveNoTwo
        {
            get { return _ReserveNoTwo; }
            private set { _ReserveNoTwo = value; }
        }

        private ExportFileNameField _DutName;
        public ExportFileNameField DutName
        {
            get { return _DutName; }
            private set { _DutName = value; }
        }

        private ExportFileNameField _Model;
        public ExportFileNameField Model
        {
            get { return _Model; }
            private set { _Model = value; }
        }

        private ExportFileNameField _CustomerName;
        public ExportFileNameField CustomerName
        {
            get { return _CustomerName; }
            private set { _CustomerName = value; }
        }

        private ExportFileNameField _CalibrationResult;
        public ExportFileNameField CalibrationResult
        {
            get { return _CalibrationResult; }
            private set { _CalibrationResult = value; }
        }

        private ExportFileNameField _CalInterval;
        public ExportFileNameField CalInterval
        {
            get { return _CalInterval; }
            private set { _CalInterval = value; }
        }

        private ExportFileNameField _DueDate;
        public ExportFileNameField DueDate
        {
            get { return _DueDate; }
            private set { _DueDate = value; }
        }

        private ExportFileNameField _Verifier;
        public ExportFileNameField Verifier
        {
            get { return _Verifier; }
            private set { _Verifier = value; }
        }

        private ExportFileNameField _Auditor;
        public ExportFileNameField Auditor
        {
            get { return _Auditor; }
            private set { _Auditor = value; }
        }

        private ExportFileNameField _CalFee;
        public ExportFileNameField CalFee
        {
            get { return _CalFee; }
            private set { _CalFee = value; }
        }

        private ExportFileNameField _RestrictedCondition;
        public ExportFileNameField RestrictedCondition
        {
            get { return _RestrictedCondition; }
            private set { _RestrictedCondition = value; }
        }
        #endregion

        /// <summary>
        /// Creates every field and then registers it. Names are read from LanguageHelper and
        /// GlobalParam at this moment, so a later change of language or setting does not reach an
        /// existing instance.
        /// </summary>
        public ExportFileNameFieldsCalibrationRecord()
        {
            _FieldDict = new Dictionary<string, ExportFileNameField>();

            Empty = new ExportFileNameField()
            {
                ID = String.Empty,
                Name = String.Empty
            };
            RegisterOrUpdate(Empty);

            CalibrationRecordNumber = new ExportFileNameField()
            {
                ID = "1",
                Name = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_RECORDNO")//校准记录编号
            };
            RegisterOrUpdate(CalibrationRecordNumber);
            // The record number is the default until a subclass replaces it.
            Default = CalibrationRecordNumber;

            CalibrationDate = new ExportFileNameField()
            {
                ID = "2",
                Name = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_CALDATE")//校准日期
            };
            RegisterOrUpdate(CalibrationDate);

            FactoryNo = new ExportFileNameField()
            {
                ID = "3",
                Name = GlobalParam.Instance.FactoryNoSetting.Name//出厂编号
            };
            // Numbering fields with a settings entry are registered only when that setting's
            // IsUsing is true; otherwise the property still holds the field, but GetAllFields
            // omits it and TryGetField cannot find it.
            if (GlobalParam.Instance.FactoryNoSetting.IsUsing)
                RegisterOrUpdate(FactoryNo);

            SampleNo = new ExportFileNameField()
            {
                ID = "4",
                Name = GlobalParam.Instance.SampleNoSetting.Name//唯一编号
            };
            if (GlobalParam.Instance.SampleNoSetting.IsUsing)
                RegisterOrUpdate(SampleNo);

            // ID "8" is given here even though this field is created before ID "5"; fields are
            // identified by ID, not by creation order.
            DUTNo = new ExportFileNameField()
            {
                ID = "8",
                Name = GlobalParam.Instance.DUTNoSetting.Name//仪器编号
            };
            if (GlobalParam.Instance.DUTNoSetting.IsUsing)
                RegisterOrUpdate(DUTNo);

            ConsignationNo = new ExportFileNameField()
            {
                ID = "5",
                Name = GlobalParam.Instance.ConsignationNoSetting.Name//库房编号
            };
            if (GlobalParam.Instance.ConsignationNoSetting.IsUsing)
                RegisterOrUpdate(ConsignationNo);

            ReserveNoOne = new ExportFileNameField()
            {
                ID = "6",
                Name = GlobalParam.Instance.ReserveNoOneSetting.Name//预备编号1
            };
            if (GlobalParam.Instance.ReserveNoOneSetting.IsUsing)
                RegisterOrUpdate(ReserveNoOne);

            ReserveNoTwo = new ExportFileNameField()
            {
                ID = "7",
                Name = GlobalParam.Instance.ReserveNoTwoSetting.Name//预备编号2
            };
            if (GlobalParam.Instance.ReserveNoTwoSetting.IsUsing)
                RegisterOrUpdate(ReserveNoTwo);

            // The remaining fields use long fixed IDs and are registered unconditionally.
            DutName = new ExportFileNameField()
            {
                ID = "29f5e5a41d80479aaba4eacbe2b86a7d",//设备名称
                Name = LanguageHelper.Instance.GetString("LANG_UUT_UUTNAME")
            };
            RegisterOrUpdate(DutName);

            Model = new ExportFileNameField()
            {
                ID = "e2d952b2b0104287a659db41dfc92299",//型号
                Name = LanguageHelper.Instance.GetString("LANG_UUT_MODEL")
            };
            RegisterOrUpdate(Model);

            CustomerName = new ExportFileNameField()
            {
                ID = "d77818131d74471eb1516727e2829568",//客户名称
                Name = LanguageHelper.Instance.GetString("LANG_UUT_CUSTOMER")
            };
            RegisterOrUpdate(CustomerName);

            CalibrationResult = new ExportFileNameField()
            {
                ID = "1131e145ed6945d796664dacb51c2371",//校准结果
                Name = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_CALIBRATIONRESULT")
            };
            RegisterOrUpdate(CalibrationResult);

            CalInterval = new ExportFileNameField()
            {
                ID = "df3c482e6f90479da855a7be6208f332",//校准间隔
                Name = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_CALIBRATIONINTERVAL")
            };
            RegisterOrUpdate(CalInterval);

            DueDate = new ExportFileNameField()
            {
                ID = "4f999f9d03d84130a9dce0a815e67939",//有效日期
                Name = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DUEDATE")
            };
            RegisterOrUpdate(DueDate);

            Verifier = new ExportFileNameField()
            {
                ID = "fb6a128d60a549a9a71f947463360acc",//校准员
                Name = LanguageHelper.Instance.GetString("LANG_PERSON_VERIFIER")
            };
            RegisterOrUpdate(Verifier);

            Auditor = new ExportFileNameField()
            {
                ID = "337b5d4b175647c5a06ddf1b88404452",//审核员
                Name = LanguageHelper.Instance.GetString("LANG_PERSON_AUDITOR")
            };
            RegisterOrUpdate(Auditor);

            CalFee = new ExportFileNameField()
            {
                ID = "e0cd93aee76d44a58140f4db76641f94",//校准费
                Name = LanguageHelper.Instance.GetString("LANG_UUT_FEE")
            };
            RegisterOrUpdate(CalFee);

            RestrictedCondition = new ExportFileNameField()
            {
                ID = "2efbe39afe174b74a398a2a235b20a9b",//环境条件
                Name = LanguageHelper.Instance.GetString("LANG_UUT_RESTRICTED_CONDITION")
            };
            RegisterOrUpdate(RestrictedCondition);
        }

        /// <summary>
        /// Inserts the field under its ID, or replaces whatever field already holds that ID, so the
        /// last registration for an ID wins; for example, the certificate subclass registering ID
        /// "1" displaces the record number. A null field, or one with a null ID, makes the call
        /// throw, since ID is read and then used as a dictionary key.
        /// </summary>
        protected void RegisterOrUpdate(ExportFileNameField newExportFileNameField)
        {
            if (_FieldDict.ContainsKey(newExportFileNameField.ID))
            {
                _FieldDict[newExportFileNameField.ID] = newExportFileNameField;
            }
            else
            {
                _FieldDict.Add(newExportFileNameField.ID, newExportFileNameField);
            }
        }

        /// <summary>
        /// Returns the dictionary's live value collection rather than a copy, so it reflects later
        /// registrations; enumeration order is whatever Dictionary yields.
        /// </summary>
        public ICollection<ExportFileNameField> GetAllFields()
        {
            return _FieldDict.Values; 
        }

        /// <summary>
        /// Looks up a registered field by ID. It returns false with field set to null when the ID
        /// is absent, including fields skipped because their setting was off; a null id throws from
        /// the dictionary.
        /// </summary>
        public bool TryGetField(string id, out ExportFileNameField field)
        {
            bool returnBool = _FieldDict.TryGetValue(id, out field);
            return returnBool;
        }
    }
    
    /// <summary>
    /// 导出校准证书文件名的组件
    /// </summary>
    public class ExportFileNameFieldsCertificate : ExportFileNameFieldsCalibrationRecord
    {
        /// <summary>
        /// Storage separate from the base class's _Default. On a certificate instance every read
        /// and write of Default goes here, so the base field is left unset.
        /// </summary>
        private ExportFileNameField _Default;
        public override ExportFileNameField Default
        {
            get { return _Default; }
            protected set { _Default = value; }
        }

        private ExportFileNameField _CertificateNumber;
        public ExportFileNameField CertificateNumber
        {
            get { return _CertificateNumber; }
            set { _CertificateNumber = value; }
        }

        /// <summary>
        /// Runs after the base constructor has registered all shared fields and set Default to the
        /// record number.
        /// </summary>
        public ExportFileNameFieldsCertificate()
        { 
            CertificateNumber = new ExportFileNameField()
            {
                ID = "1",
                Name = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_CERTNO")//证书编号
            };
            // Shares ID "1" with CalibrationRecordNumber, so this call replaces that dictionary
            // entry; the CalibrationRecordNumber property still returns the record number field,
            // but it can no longer be found by ID.
            RegisterOrUpdate(CertificateNumber);
            // Replaces the default chosen by the base constructor.
            Default = CertificateNumber; 
        }
    }
}
