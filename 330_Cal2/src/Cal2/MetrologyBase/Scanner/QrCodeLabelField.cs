/*
 * Offers a closed set of label fields, each pairing a fixed key with localized display text. Every
 * instance comes from a static field initializer calling the private constructor. The constructor
 * appends the instance to a shared registry, so registry order is declaration order.
 * GetQrCodeLabelFields hands out a copy of that registry, but the items stay shared, so
 * SetDescription on any item is seen by every holder.
 */
using System.Collections.Generic;
using System.Windows;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.MetrologyBase.Scanner
{
    public class QrCodeLabelField
    {
        /// <summary>
        /// Returns a new list each call, so callers may add, remove or sort it without touching the
        /// registry. The 25 field objects inside it are still the shared ones.
        /// </summary>
        public static List<QrCodeLabelField> GetQrCodeLabelFields()
        {
            return new List<QrCodeLabelField>(_QrCodeLabelFieldList);
        }

        /// <summary>
        /// Must stay declared above the fields below. Static initializers run in text order, so if
        /// this list were still null when the first constructor ran, Add would throw and the class
        /// would fail to initialize.
        /// </summary>
        private static List<QrCodeLabelField> _QrCodeLabelFieldList = new List<QrCodeLabelField>();
        /// <summary>
        /// The first argument is the fixed FieldName key. The second is display text, looked up
        /// once when the class is first used.
        /// </summary>
        public static readonly QrCodeLabelField ID = new QrCodeLabelField("ID", LanguageHelper.Instance.GetString("LANG_SCANNERDATASUBTYPE_GUID"));
        public static readonly QrCodeLabelField RecordNo = new QrCodeLabelField("RecordNo", LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_RECORDNO"));
        public static readonly QrCodeLabelField CertNo = new QrCodeLabelField("CertNo", LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_CERTNO"));
        public static readonly QrCodeLabelField DUTNo = new QrCodeLabelField("DUTNo", LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DUTNO"));
        public static readonly QrCodeLabelField FactoryNo = new QrCodeLabelField("FactoryNo", LanguageHelper.Instance.GetString("LANG_UUT_FACTORYNO"));
        public static readonly QrCodeLabelField SampleNo = new QrCodeLabelField("SampleNo", LanguageHelper.Instance.GetString("LANG_UUT_SAMPLENO"));
        public static readonly QrCodeLabelField OrderNo = new QrCodeLabelField("OrderNo", LanguageHelper.Instance.GetString("LANG_UUT_CUSTOMNO"));
        public static readonly QrCodeLabelField ReserveNoOne = new QrCodeLabelField("ReserveNoOne", LanguageHelper.Instance.GetString("LANG_SOFTWAREMODULES_SERIALNUMBER_RESERVENOONE"));
        public static readonly QrCodeLabelField ReserveNoTwo = new QrCodeLabelField("ReserveNoTwo", LanguageHelper.Instance.GetString("LANG_SOFTWAREMODULES_SERIALNUMBER_RESERVENOTWO"));
        public static readonly QrCodeLabelField DUTName = new QrCodeLabelField("DUTName", LanguageHelper.Instance.GetString("LANG_UUT_UUTNAME"));
        public static readonly QrCodeLabelField Model = new QrCodeLabelField("Model", LanguageHelper.Instance.GetString("LANG_UUT_MODEL"));
        public static readonly QrCodeLabelField Customer = new QrCodeLabelField("Customer", LanguageHelper.Instance.GetString("LANG_UUT_CUSTOMER"));
        public static readonly QrCodeLabelField Manufacturer = new QrCodeLabelField("Manufacturer", LanguageHelper.Instance.GetString("LANG_UUT_MANUFACTURER"));
        public static readonly QrCodeLabelField CalStandard = new QrCodeLabelField("CalStandard", LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_CALIBRATIONBASIS"));
        public static readonly QrCodeLabelField CalResult = new QrCodeLabelField("CalResult", LanguageHelper.Instance.GetString("LANG_GRIDVIEW_CALIBRATIONVERIFICATIONRESULT"));
        public static readonly QrCodeLabelField Operator = new QrCodeLabelField("Operator", LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_OPERATOR"));
        public static readonly QrCodeLabelField Verifier = new QrCodeLabelField("Verifier", LanguageHelper.Instance.GetString("LANG_PERSON_VERIFIER"));
        public static readonly QrCodeLabelField Auditor = new QrCodeLabelField("Auditor", LanguageHelper.Instance.GetString("LANG_PERSON_AUDITOR"));
        public static readonly QrCodeLabelField Approver = new QrCodeLabelField("Approver", LanguageHelper.Instance.GetString("LANG_PERSON_APPROVER"));
        public static readonly QrCodeLabelField CalDate = new QrCodeLabelField("CalDate", LanguageHelper.Instance.GetString("LANG_MODULE_UUT_CALDATE"));
        public static readonly QrCodeLabelField DueDate = new QrCodeLabelField("DueDate", LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DUEDATE"));
        public static readonly QrCodeLabelField Notes = new QrCodeLabelField("Notes", LanguageHelper.Instance.GetString("LANG_MODULE_UUT_REMARK"));

        /// <summary>
        /// The three signature entries join two strings with one space: the role text first, then
        /// the electronic-signature text.
        /// </summary>
        public static readonly QrCodeLabelField VerifierSignature = new QrCodeLabelField("VerifierSignature", LanguageHelper.Instance.GetString("LANG_PERSON_VERIFIER") + " " + LanguageHelper.Instance.GetString("USER_MODULE_USER_ESIGNATURE"));
        public static readonly QrCodeLabelField AuditorSignature = new QrCodeLabelField("AuditorSignature", LanguageHelper.Instance.GetString("LANG_PERSON_AUDITOR") + " " + LanguageHelper.Instance.GetString("USER_MODULE_USER_ESIGNATURE"));
        public static readonly QrCodeLabelField ApproverSignature = new QrCodeLabelField("ApproverSignature", LanguageHelper.Instance.GetString("LANG_PERSON_APPROVER") + " " + LanguageHelper.Instance.GetString("USER_MODULE_USER_ESIGNATURE"));

        /// <summary>
        /// Private, so no other code can add entries. Every instance is one of the static fields,
        /// and equality is by reference.
        /// </summary>
        private QrCodeLabelField(string fieldName, string description)
        {
            FieldName = fieldName;
            Description = description;

            _QrCodeLabelFieldList.Add(this);
        }

        public string FieldName { get; private set; }
        public string Description { get; private set; }

        /// <summary>
        /// Replaces the text on the shared instance, so every list and label built from it shows
        /// the new text. FieldName never changes after construction.
        /// </summary>
        public void SetDescription(string description)
        {
            Description = description;
        }

    }
}
