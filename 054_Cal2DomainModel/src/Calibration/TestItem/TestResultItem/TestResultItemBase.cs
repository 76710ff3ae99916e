/*
 * Base result item that ties a test item to a configured CalibrationItem through its code. The
 * Initialize overloads find the CalibrationItem whose Code equals CalibrationItemCode, then call
 * the virtual single-item Initialize, which subclasses override to set their check flag and
 * status. A localized display name comes from the item's resource name, and an optional note can
 * be added to report text with a localized separator.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.TestItem.TestResultItem
{
    [Serializable]
    public class TestResultItemBase : TestItemBase
    {
        public string CalibrationItemCode
        {
            get { return _CalibrationItemCode; }
            set
            {
                SetPropertyValue(ref _CalibrationItemCode, value, "CalibrationItemCode");
            }
        }
        private string _CalibrationItemCode = string.Empty;

        /// <summary>
        /// The name is looked up on every read using _ResxName. Setting _ResxName raises no change
        /// notification for this property.
        /// </summary>
        public string CalibrationItemName
        {
            get
            {
                return LanguageHelper.Instance.GetString(_ResxName);
            }
        }
        private string _ResxName;

        public string Note
        {
            get { return _Note; }
            set
            {
                SetPropertyValue(ref _Note, value, () => Note);
            }
        }
        private string _Note = string.Empty;

        /// <summary>
        /// For example, with Note set to "scratched" the result is NOTE_SEPARATOR followed by
        /// "scratched"; with a null or empty Note it is an empty string.
        /// </summary>
        public string AdditionalNote
        {
            get
            {
                if (string.IsNullOrEmpty(Note))
                    return string.Empty;
                else
                    return NOTE_SEPARATOR + Note;
            }
        }

        /// <summary>
        /// Evaluated once, when the type is first used, so a later change of language does not
        /// change the separator.
        /// </summary>
        public static readonly string NOTE_SEPARATOR = LanguageHelper.Instance.GetString("LANG_PARAGRAPH_COMMA");

        public TestResultItemBase(string code)
        {
            CalibrationItemCode = code;
        }
        public virtual void Initialize(CalibrationItem calibrationItem)
        {
            // A null item leaves the resource name unchanged.
            if (calibrationItem == null) return;
            _ResxName = calibrationItem.ResxName;
        }
        /// <summary>
        /// Only the first item whose code matches is used. If none matches, the item stays
        /// unchanged, and a null sequence makes FirstOrDefault throw ArgumentNullException.
        /// </summary>
        public virtual void Initialize(IEnumerable<CalibrationItem> calibrationItems)
        {
            var firstItem = calibrationItems.FirstOrDefault(t => t.Code == CalibrationItemCode);
            if (firstItem != null)
            {
                this.Initialize(firstItem);
            }
        }

        /// <summary>
        /// Does nothing when profileIsCheck is false. Otherwise a matching item goes through the
        /// virtual Initialize, and with no match the status becomes InCalibration. IsCheck is set
        /// to true afterwards in both cases, overriding any false value an override set.
        /// </summary>
        public void Initialize(ObservableCollection<CalibrationItem> currentCalibrationItems, bool profileIsCheck)
        {
            if (profileIsCheck)
            {
                var doTestItem = currentCalibrationItems.Where(t => t.Code == CalibrationItemCode).FirstOrDefault();
                if (doTestItem != null)
                {
                    this.Initialize(doTestItem);
                }
                else
                {
                    this.TestItemStatus = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.InCalibration;
                }
                this.IsCheck = true;
            }
        }
    }
}
