/*
 * One row of calibration results for a cycle and set point, for the grids of ScanedTask's As Found
 * and As Left lists. All values are held as display strings. The readings and standard values
 * start as "------", so a direction or reading that was never filled shows that dash text instead
 * of a blank. The remaining fields hold the ideal output and the switch set and reset values.
 */
using Cal2.Windows.Mvvm;
using Selbera.Comm.Common.Data.DataEnumeration;
using Selbera.Comm.Data.APC.ChildData;
using Selbera.Comm.Data.APC;
using Selbera.Comm.Data;
using Cal2.Wpf.ModuleBase.Localization;


namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.TaskImportAssistant
{
   public class SingleCalibrationData:SimpleViewModel
    {
        #region field
        /// <summary>
        /// Lets rows from several cycles at the same set point be told apart.
        /// </summary>
        private int _CycleIndex;
        public int CycleIndex
        {
            get { return _CycleIndex; }
            set
            {
                SetPropertyValue(ref _CycleIndex, value, "CycleIndex");
            }
        }

        /// <summary>
        /// Kept as text, unlike CycleIndex; nothing is parsed or converted here.
        /// </summary>
        private string _SetPoint;
        public string SetPoint
        {
            get { return _SetPoint; }
            set
            {
                SetPropertyValue(ref _SetPoint, value, "SetPoint");
            }
        }

        /// <summary>
        /// Up and down give one value per direction at this set point, and each keeps the dash text
        /// until it is assigned.
        /// </summary>
        private string _readingValueUp = "------";
        public string ReadingValueUp
        {
            get { return _readingValueUp; }
            set
            {
                SetPropertyValue(ref _readingValueUp, value, "ReadingValueUp");
            }
        }

        private string _readingValueDown = "------";
        public string ReadingValueDown
        {
            get { return _readingValueDown; }
            set
            {
                SetPropertyValue(ref _readingValueDown, value, "ReadingValueDown");
            }
        }

        /// <summary>
        /// These sit beside the plain readings for the same point and direction, and also start as
        /// the dash text.
        /// </summary>
        private string _readingValueNoTappedUp = "------";
        public string ReadingValueNoTappedUp
        {
            get { return _readingValueNoTappedUp; }
            set
            {
                SetPropertyValue(ref _readingValueNoTappedUp, value, "ReadingValueNoTappedUp");
            }
        }

        private string _readingValueNoTappedDown = "------";
        public string ReadingValueNoTappedDown
        {
            get { return _readingValueNoTappedDown; }
            set
            {
                SetPropertyValue(ref _readingValueNoTappedDown, value, "ReadingValueNoTappedDown");
            }
        }

        /// <summary>
        /// Standard values per direction. They start as dashes, like the readings, so an unset one
        /// looks the same as an unset reading.
        /// </summary>
        private string _standardValueUp = "------";
        public string StandardValueUp
        {
            get { return _standardValueUp; }
            set
            {
                SetPropertyValue(ref _standardValueUp, value, "StandardValueUp");
            }
        }

        private string _standardValueDown = "------";
        public string StandardValueDown
        {
            get { return _standardValueDown; }
            set
            {
                SetPropertyValue(ref _standardValueDown, value, "StandardValueDown");
            }
        }

        /// <summary>
        /// Has no dash default, so it stays null and shows empty until assigned.
        /// </summary>
        private string _IdealOutput;
        public string IdealOutput
        {
            get { return _IdealOutput; }
            set
            {
                SetPropertyValue(ref _IdealOutput, value, "IdealOutput");
            }
        }

        /// <summary>
        /// Pairs with SetValueString, as SwitchTypeIIString pairs with ResetValueString. All four
        /// start null.
        /// </summary>
        private string _SwitchTypeIString;
        public string SwitchTypeIString
        {
            get { return _SwitchTypeIString; }
            set
            {
                SetPropertyValue(ref _SwitchTypeIString, value, "SwitchTypeIString");
            }
        }

        /// <summary>
        /// Set value for switch type I, kept as text like the other fields.
        /// </summary>
        private string _SetValueString;
        public string SetValueString
        {
            get { return _SetValueString; }
            set
            {
                SetPropertyValue(ref _SetValueString, value, "SetValueString");
            }
        }

        /// <summary>
        /// Switch type II text; it starts null, unlike the dash-filled reading fields.
        /// </summary>
        private string _SwitchTypeIIString;
        public string SwitchTypeIIString
        {
            get { return _SwitchTypeIIString; }
            set
            {
                SetPropertyValue(ref _SwitchTypeIIString, value, "SwitchTypeIIString");
            }
        }

        /// <summary>
        /// Reset value that goes with switch type II. It stays null until assigned, so an unset
        /// reset value shows empty.
        /// </summary>
        private string _ResetValueString;
        public string ResetValueString
        {
            get { return _ResetValueString; }
            set
            {
                SetPropertyValue(ref _ResetValueString, value, "ResetValueString");
            }
        }
        #endregion
    }
}
