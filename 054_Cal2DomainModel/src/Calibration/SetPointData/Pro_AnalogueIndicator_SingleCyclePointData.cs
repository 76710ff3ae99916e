/*
 * Holds one calibration point's single-cycle readings for an analogue indicator: Ref and UUT
 * values for the ascending and descending passes, at zero and at positive or negative deviation,
 * each with and without the EMF qualifier, plus reading errors and an EMF hysteresis error. Every
 * reading exists twice, as a double and as a display string. Assigning the double first writes the
 * string, empty for NaN and otherwise rounded text at TestData's reference or UUT digit count, and
 * then stores the number through the base class's SetPropertyValue. AssignmentData works the other
 * way, parsing each measurement string back into its double, and ClearTestData resets the sixteen
 * measurement doubles to NaN. TestData must be set before any non-NaN value is assigned, because
 * every such setter reads its digit counts.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using NPOI.SS.UserModel;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData { 
    /// <summary>
    /// Every field declared in this class is a plain string, double or bool, so the cached display
    /// strings and the collection flags are serialized together with the numbers.
    /// </summary>
    [Serializable]
    public class Pro_AnalogueIndicator_SingleCyclePointData : Pro_SingleCyclePointData_Base
    {
        /// <summary>
        /// Each reading is a pair of a display string and a double. The double setter keeps the
        /// string in step. The string can also be written on its own, and only AssignmentData folds
        /// it back into the double.
        /// </summary>
        private string _AscRefEMFZeroDeviationValueStr ;
        /// <summary>
        /// Measurement doubles start as NaN, meaning no reading. The initializer bypasses the
        /// setter, so the matching string begins as null, not as the empty string a later NaN
        /// assignment would give it.
        /// </summary>
        private double _AscRefEMFZeroDeviationValue = double.NaN;
        private string _DescRefEMFZeroDeviationValueStr ;
        private double _DescRefEMFZeroDeviationValue = double.NaN;
        /// <summary>
        /// Only the ascending pass has a positive-deviation field and only the descending pass has
        /// a negative one. Zero deviation is kept for both passes.
        /// </summary>
        private string _AscRefEMFPositiveDeviationValueStr ;
        private double _AscRefEMFPositiveDeviationValue = double.NaN;

        /// <summary>
        /// The descending negative reading pairs with the ascending positive one above. Both are
        /// formatted with the reference digit count.
        /// </summary>
        private string _DescRefEMFNegativeDeviationValueStr;
        private double _DescRefEMFNegativeDeviationValue = double.NaN;

        /// <summary>
        /// The non-EMF Ref group mirrors the EMF group above, with the same digit count from
        /// TestData.ReferenceDecimalDigits.
        /// </summary>
        private string _AscRefZeroDeviationValueStr;//ref zero deviation
        private double _AscRefZeroDeviationValue = double.NaN;

        private string _DescRefZeroDeviationValueStr;//ref zero deviation
        private double _DescRefZeroDeviationValue = double.NaN;

        private string _AscRefPositiveDeviationValueStr ;
        private double _AscRefPositiveDeviationValue = double.NaN;

        private string _DescRefNegativeDeviationValueStr;
        private double _DescRefNegativeDeviationValue = double.NaN;

        /// <summary>
        /// All UUT fields, EMF and non-EMF, are formatted and rounded with
        /// TestData.UUTDecimalDigits instead of the reference digit count.
        /// </summary>
        private string _AscUUTEMFZeroDeviationValueStr;//UUT zero deviation
        private double _AscUUTEMFZeroDeviationValue = double.NaN;

        private string _DescUUTEMFZeroDeviationValueStr;//UUT zero deviation
        private double _DescUUTEMFZeroDeviationValue = double.NaN;
        
        private string _AscUUTEMFPositiveDeviationValueStr;
        private double _AscUUTEMFPositiveDeviationValue = double.NaN;

        private string _DescUUTEMFNegativeDeviationValueStr;
        private double _DescUUTEMFNegativeDeviationValue = double.NaN;

        private string _AscUUTZeroDeviationValueStr;//UUT zero deviation
        private double _AscUUTZeroDeviationValue = double.NaN;

        private string _DescUUTZeroDeviationValueStr;//UUT zero deviation
        private double _DescUUTZeroDeviationValue = double.NaN;
        
        private string _AscUUTPositiveDeviationValueStr;
        private double _AscUUTPositiveDeviationValue = double.NaN;

        private string _DescUUTNegativeDeviationValueStr ;
        private double _DescUUTNegativeDeviationValue = double.NaN;

        //reading error
        private string _AscEMFZeroDeviationReadingErrorStr;
        /// <summary>
        /// Unlike every other reading double here, the five EMF reading-error doubles have no
        /// initializer. They start at 0.0 instead of NaN, and their strings stay null until a value
        /// is assigned.
        /// </summary>
        private double _AscEMFZeroDeviationReadingError;        
        private string _DescEMFZeroDeviationReadingErrorStr;
        private double _DescEMFZeroDeviationReadingError;
        private string _MaxEMFZeroDeviationReadingErrorStr;
        private double _MaxEMFZeroDeviationReadingError;
        private string _AscEMFPositiveDeviationReadingErrorStr;
        private double _AscEMFPositiveDeviationReadingError;
        private string _DescEMFNegativeDeviationReadingErrorStr;
        private double _DescEMFNegativeDeviationReadingError;

        /// <summary>
        /// The non-EMF reading errors start as NaN, like the measurement values.
        /// </summary>
        private string _AscZeroDeviationReadingErrorStr;
        private double _AscZeroDeviationReadingError = double.NaN;
        private string _DescZeroDeviationReadingErrorStr;
        private double _DescZeroDeviationReadingError = double.NaN;
        private string _MaxZeroDeviationReadingErrorStr;
        private double _MaxZeroDeviationReadingError = double.NaN;
        private string _AscPositiveDeviationReadingErrorStr;
        private double _AscPositiveDeviationReadingError = double.NaN;
        private string _DescNegativeDeviationReadingErrorStr;
        private double _DescNegativeDeviationReadingError = double.NaN;

        //EMF hysteresis error
        private string _EMFHysteresisErrorStr;
        /// <summary>
        /// The hysteresis error starts as NaN and is formatted with the reference digit count, like
        /// the reading errors.
        /// </summary>
        private double _EMFHysteresisError = double.NaN;

        /// <summary>
        /// Both constructors hand testData to the base and then assign TestData, which every
        /// non-NaN setter dereferences for a digit count. Nothing here checks it for null. If
        /// TestData is null, a non-NaN assignment throws NullReferenceException, while a NaN
        /// assignment does not, because that branch never reads TestData.
        /// </summary>
        public Pro_AnalogueIndicator_SingleCyclePointData(Cal2.DomainModel.Calibration.TestData.TestDataBase testData,Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo calPoint)
            : base(testData,calPoint)
        {
            this.TestData = testData;
        }
        /// <summary>
        /// Same as above but without a calibration point, so the base receives only testData.
        /// </summary>
        public Pro_AnalogueIndicator_SingleCyclePointData(Cal2.DomainModel.Calibration.TestData.TestDataBase testData)
            : base(testData)
        {
            this.TestData = testData;
        }

        //Ref EMF Zero Deviation
        public double AscRefEMFZeroDeviationValue
        {
            get
            {

                return _AscRefEMFZeroDeviationValue;
            }
            // Writes the display string before storing the number, so the text already matches by
            // the time the double changes. For example, NaN gives an empty string, and 1.2345
            // gives whatever text DecimalDigitsRound.Round returns for ReferenceDecimalDigits
            // digits.
            set
            {
                if (double.IsNaN(value)) AscRefEMFZeroDeviationValueStr = string.Empty;
                else AscRefEMFZeroDeviationValueStr = DecimalDigitsRound.Round(value,this.TestData.ReferenceDecimalDigits);
                // The string is rewritten on every set, whether or not the new number differs from
                // the stored one.
                SetPropertyValue(ref _AscRefEMFZeroDeviationValue, value, () => this.AscRefEMFZeroDeviationValue);
               
            }
        }
        public double DescRefEMFZeroDeviationValue
        {
            get
            {

                return _DescRefEMFZeroDeviationValue;
            }
            set
            {
                // The descending zero reading follows the same rule as the ascending one, using
                // the reference digit count.
                if (double.IsNaN(value)) DescRefEMFZeroDeviationValueStr = string.Empty;
                else DescRefEMFZeroDeviationValueStr = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _DescRefEMFZeroDeviationValue, value, () => this.DescRefEMFZeroDeviationValue);

            }
        }
        public double AscRefEMFPositiveDeviationValue
        {
            get
            {

                return _AscRefEMFPositiveDeviationValue;
            }
            set
            {
                 // The digit count is read from TestData at each set. A later change to
                 // ReferenceDecimalDigits affects only values assigned afterwards; text already
                 // produced keeps its old precision until the value is assigned again.
                 if (double.IsNaN(value)) AscRefEMFPositiveDeviationValueStr = string.Empty;
                 else AscRefEMFPositiveDeviationValueStr = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
                 SetPropertyValue(ref _AscRefEMFPositiveDeviationValue, value, () => this.AscRefEMFPositiveDeviationValue);

            }
        }

        public double DescRefEMFNegativeDeviationValue
        {
            get
            {

                return _DescRefEMFNegativeDeviationValue;
            }
            set
            {
                // The same NaN-to-empty rule applies here. Any non-NaN value, including
                // infinities, is passed to DecimalDigitsRound.Round unchanged.
                if (double.IsNaN(value)) DescRefEMFNegativeDeviationValueStr = string.Empty;
                else DescRefEMFNegativeDeviationValueStr = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _DescRefEMFNegativeDeviationValue, value, () => this.DescRefEMFNegativeDeviationValue);

            }
        }

        /// <summary>
        /// Writing this string directly leaves AscRefEMFZeroDeviationValue untouched. Call
        /// AssignmentData to parse the text into the double.
        /// </summary>
        public string AscRefEMFZeroDeviationValueStr 
        {
            get
            {

                return _AscRefEMFZeroDeviationValueStr;
            }
            set
            {
                // Storage goes through the base SetPropertyValue, with a lambda that names this
                // property.
                SetPropertyValue(ref _AscRefEMFZeroDeviationValueStr, value, () => this.AscRefEMFZeroDeviationValueStr);
               
            }
        }
        public string DescRefEMFZeroDeviationValueStr
        {
            get
            {

                return _DescRefEMFZeroDeviationValueStr;
            }
            set
            {

                SetPropertyValue(ref _DescRefEMFZeroDeviationValueStr, value, () => this.DescRefEMFZeroDeviationValueStr);

            }
        }
        /// <summary>
        /// This string is normally produced by the AscRefEMFPositiveDeviationValue setter.
        /// User-entered text sits here until AssignmentData parses it.
        /// </summary>
        public string AscRefEMFPositiveDeviationValueStr
        {
            get
            {

                return _AscRefEMFPositiveDeviationValueStr;
            }
            set
            {
                SetPropertyValue(ref _AscRefEMFPositiveDeviationValueStr, value, () => this.AscRefEMFPositiveDeviationValueStr);

            }
        }

        public string DescRefEMFNegativeDeviationValueStr
        {
            get
            {

                return _DescRefEMFNegativeDeviationValueStr;
            }
            set
            {
                SetPropertyValue(ref _DescRefEMFNegativeDeviationValueStr, value, () => this.DescRefEMFNegativeDeviationValueStr);

            }
        }

        #region Ref Zero Deviation
        /// <summary>
        /// Same contract as the EMF readings. The text comes from ReferenceDecimalDigits, and NaN
        /// gives an empty string.
        /// </summary>
        public double AscRefZeroDeviationValue
        {
            get
            {

                return _AscRefZeroDeviationValue;
            }
            set
            {
                if (double.IsNaN(value)) AscRefZeroDeviationValueStr = string.Empty;
                else AscRefZeroDeviationValueStr = DecimalDigitsRound.Round(value,this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _AscRefZeroDeviationValue, value, () => this.AscRefZeroDeviationValue);

            }
        }
        public double DescRefZeroDeviationValue
        {
            get
            {

                return _DescRefZeroDeviationValue;
            }
            set
            {
                if (double.IsNaN(value)) DescRefZeroDeviationValueStr = string.Empty;
                else DescRefZeroDeviationValueStr = DecimalDigitsRound.Round(value,this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _DescRefZeroDeviationValue, value, () => this.DescRefZeroDeviationValue);

            }
        }
        public double AscRefPositiveDeviationValue
        {
            get
            {

                return _AscRefPositiveDeviationValue;
            }
            set
            {
                // Ascending positive non-EMF Ref reading. Its string is written first, then the
                // double.
                if (double.IsNaN(value)) AscRefPositiveDeviationValueStr = string.Empty;
                else AscRefPositiveDeviationValueStr = DecimalDigitsRound.Round(value,this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _AscRefPositiveDeviationValue, value, () => this.AscRefPositiveDeviationValue);

            }
        }

        public double DescRefNegativeDeviationValue
        {
            get
            {

                return _DescRefNegativeDeviationValue;
            }
            set
            {
                if (double.IsNaN(value)) DescRefNegativeDeviationValueStr = string.Empty;
                else DescRefNegativeDeviationValueStr = DecimalDigitsRound.Round(value,this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _DescRefNegativeDeviationValue, value, () => this.DescRefNegativeDeviationValue);

            }
        }

        /// <summary>
        /// AssignmentData parses this text back into AscRefZeroDeviationValue, then rewrites it
        /// from the rounded number.
        /// </summary>
        public string AscRefZeroDeviationValueStr 
        {
            get
            {

                return _AscRefZeroDeviationValueStr;
            }
            set
            {
                SetPropertyValue(ref _AscRefZeroDeviationValueStr, value, () => this.AscRefZeroDeviationValueStr);
               
            }
        }
        public string DescRefZeroDeviationValueStr
        {
            get
            {

                return _DescRefZeroDeviationValueStr;
            }
            set
            {

                SetPropertyValue(ref _DescRefZeroDeviationValueStr, value, () => this.DescRefZeroDeviationValueStr);

            }
        }
        public string AscRefPositiveDeviationValueStr
        {
            get
            {

                return _AscRefPositiveDeviationValueStr;
            }
            set
            {
                SetPropertyValue(ref _AscRefPositiveDeviationValueStr, value, () => this.AscRefPositiveDeviationValueStr);

            }
        }

        public string DescRefNegativeDeviationValueStr
        {
            get
            {

                return _DescRefNegativeDeviationValueStr;
            }
            set
            {
                SetPropertyValue(ref _DescRefNegativeDeviationValueStr, value, () => this.DescRefNegativeDeviationValueStr);

            }
        }

        #endregion

        #region uut
        #region zero EMF
        /// <summary>
        /// UUT readings are formatted with UUTDecimalDigits. A Ref and a UUT reading of the same
        /// number can therefore render with different precision when the two digit counts differ.
        /// </summary>
        public double AscUUTEMFZeroDeviationValue
        {
            get
            {

                return _AscUUTEMFZeroDeviationValue;
            }
            set
            {                
                // As in the Ref setters, NaN clears the display string. Here
                // TestData.UUTDecimalDigits is read only on the non-NaN branch.
                if (double.IsNaN(value)) AscUUTEMFZeroDeviationValueStr = string.Empty;
                else AscUUTEMFZeroDeviationValueStr = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                SetPropertyValue(ref _AscUUTEMFZeroDeviationValue, value, () => this.AscUUTEMFZeroDeviationValue);

            }
        }

        public double DescUUTEMFZeroDeviationValue
        {
            get
            {

                return _DescUUTEMFZeroDeviationValue;
            }
            set
            {
                if (double.IsNaN(value)) DescUUTEMFZeroDeviationValueStr = string.Empty;
                else DescUUTEMFZeroDeviationValueStr = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                SetPropertyValue(ref _DescUUTEMFZeroDeviationValue, value, () => this.DescUUTEMFZeroDeviationValue);

            }
        }
        public double AscUUTEMFPositiveDeviationValue
        {
            get
            {

                return _AscUUTEMFPositiveDeviationValue;
            }
            set
            {
                if (double.IsNaN(value)) AscUUTEMFPositiveDeviationValueStr = string.Empty;
                else AscUUTEMFPositiveDeviationValueStr = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                SetPropertyValue(ref _AscUUTEMFPositiveDeviationValue, value, () => this.AscUUTEMFPositiveDeviationValue);

            }
        }

        public double DescUUTEMFNegativeDeviationValue
        {
            get
            {

                return _DescUUTEMFNegativeDeviationValue;
            }
            set
            {
                if (double.IsNaN(value)) DescUUTEMFNegativeDeviationValueStr = string.Empty;
                else DescUUTEMFNegativeDeviationValueStr = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                SetPropertyValue(ref _DescUUTEMFNegativeDeviationValue, value, () => this.DescUUTEMFNegativeDeviationValue);

            }
        }
        /// <summary>
        /// Text written here reaches AscUUTEMFZeroDeviationValue only through AssignmentData, which
        /// rounds it with UUTDecimalDigits.
        /// </summary>
        public string AscUUTEMFZeroDeviationValueStr
        {
            get
            {

                return _AscUUTEMFZeroDeviationValueStr;
            }
            set
            {
                SetPropertyValue(ref _AscUUTEMFZeroDeviationValueStr, value, () => this.AscUUTEMFZeroDeviationValueStr);

            }
        }
        public string DescUUTEMFZeroDeviationValueStr
        {
            get
            {

                return _DescUUTEMFZeroDeviationValueStr;
            }
            set
            {

                SetPropertyValue(ref _DescUUTEMFZeroDeviationValueStr, value, () => this.DescUUTEMFZeroDeviationValueStr);

            }
        }
        public string AscUUTEMFPositiveDeviationValueStr
        {
            get
            {

                return _AscUUTEMFPositiveDeviationValueStr;
            }
            set
            {
                SetPropertyValue(ref _AscUUTEMFPositiveDeviationValueStr, value, () => this.AscUUTEMFPositiveDeviationValueStr);

            }
        }

        public string DescUUTEMFNegativeDeviationValueStr
        {
            get
            {

                return _DescUUTEMFNegativeDeviationValueStr;
            }
            set
            {
                SetPropertyValue(ref _DescUUTEMFNegativeDeviationValueStr, value, () => this.DescUUTEMFNegativeDeviationValueStr);

            }
        }

        #endregion

        #region Zero
        /// <summary>
        /// Non-EMF UUT zero reading for the ascending pass. It is formatted at the UUT digit count.
        /// </summary>
        public double AscUUTZeroDeviationValue
        {
            get
            {

                return _AscUUTZeroDeviationValue;
            }
            set
            {
                if (double.IsNaN(value)) AscUUTZeroDeviationValueStr = string.Empty;
                else AscUUTZeroDeviationValueStr = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                SetPropertyValue(ref _AscUUTZeroDeviationValue, value, () => this.AscUUTZeroDeviationValue);

            }
        }

        public double DescUUTZeroDeviationValue
        {
            get
            {

                return _DescUUTZeroDeviationValue;
            }
            set
            {
                if (double.IsNaN(value)) DescUUTZeroDeviationValueStr = string.Empty;
                else DescUUTZeroDeviationValueStr = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                SetPropertyValue(ref _DescUUTZeroDeviationValue, value, () => this.DescUUTZeroDeviationValue);

            }
        }
        public double AscUUTPositiveDeviationValue
        {
            get
            {

                return _AscUUTPositiveDeviationValue;
            }
            set
            {
                // Writes the UUT text before the double, just like the other measurement setters.
                if (double.IsNaN(value)) AscUUTPositiveDeviationValueStr = string.Empty;
                else AscUUTPositiveDeviationValueStr = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);              
                SetPropertyValue(ref _AscUUTPositiveDeviationValue, value, () => this.AscUUTPositiveDeviationValue);

            }
        }

        public double DescUUTNegativeDeviationValue
        {
            get
            {

                return _DescUUTNegativeDeviationValue;
            }
            set
            {
                if (double.IsNaN(value)) DescUUTNegativeDeviationValueStr = string.Empty;
                else DescUUTNegativeDeviationValueStr = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);              
                SetPropertyValue(ref _DescUUTNegativeDeviationValue, value, () => this.DescUUTNegativeDeviationValue);

            }
        }
        /// <summary>
        /// AssignmentData parses this text and reassigns AscUUTZeroDeviationValue, which then
        /// replaces the text with its own formatted value.
        /// </summary>
        public string AscUUTZeroDeviationValueStr 
        {
            get
            {

                return _AscUUTZeroDeviationValueStr;
            }
            set
            {
                SetPropertyValue(ref _AscUUTZeroDeviationValueStr, value, () => this.AscUUTZeroDeviationValueStr);

            }
        }
        public string DescUUTZeroDeviationValueStr
        {
            get
            {

                return _DescUUTZeroDeviationValueStr;
            }
            set
            {

                SetPropertyValue(ref _DescUUTZeroDeviationValueStr, value, () => this.DescUUTZeroDeviationValueStr);

            }
        }
        public string AscUUTPositiveDeviationValueStr
        {
            get
            {

                return _AscUUTPositiveDeviationValueStr;
            }
            set
            {
                SetPropertyValue(ref _AscUUTPositiveDeviationValueStr, value, () => this.AscUUTPositiveDeviationValueStr);

            }
        }

        public string DescUUTNegativeDeviationValueStr
        {
            get
            {

                return _DescUUTNegativeDeviationValueStr;
            }
            set
            {
                SetPropertyValue(ref _DescUUTNegativeDeviationValueStr, value, () => this.DescUUTNegativeDeviationValueStr);

            }
        }

        #endregion

        #endregion

        #region reading error
        /// <summary>
        /// Reading-error setters use ReferenceDecimalDigits for their text, with the same
        /// NaN-to-empty rule as the measurements.
        /// </summary>
        public double AscEMFZeroDeviationReadingError
        {
            get
            {

                return _AscEMFZeroDeviationReadingError;
            }
            set
            {
                if (double.IsNaN(value)) AscEMFZeroDeviationReadingErrorStr = string.Empty;
                else AscEMFZeroDeviationReadingErrorStr = DecimalDigitsRound.Round(value,this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _AscEMFZeroDeviationReadingError, value, () => this.AscEMFZeroDeviationReadingError);

            }
        }

        public double DescEMFZeroDeviationReadingError
        {
            get
            {

                return _DescEMFZeroDeviationReadingError;
            }
            set
            {
                if (double.IsNaN(value)) DescEMFZeroDeviationReadingErrorStr = string.Empty;
                else DescEMFZeroDeviationReadingErrorStr = DecimalDigitsRound.Round(value,this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _DescEMFZeroDeviationReadingError, value, () => this.DescEMFZeroDeviationReadingError);

            }
        }
        /// <summary>
        /// The maximum is stored as given. Nothing in this class derives it from the ascending and
        /// descending errors, so callers must compute and assign it themselves.
        /// </summary>
        public double MaxEMFZeroDeviationReadingError
        {
            get
            {

                return _MaxEMFZeroDeviationReadingError;
            }
            set
            {

                if (double.IsNaN(value)) MaxEMFZeroDeviationReadingErrorStr = string.Empty;
                else MaxEMFZeroDeviationReadingErrorStr = DecimalDigitsRound.Round(value,this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _MaxEMFZeroDeviationReadingError, value, () => this.MaxEMFZeroDeviationReadingError);

            }
        }
        /// <summary>
        /// Ascending positive EMF reading error. It is formatted at the reference digit count.
        /// </summary>
        public double AscEMFPositiveDeviationReadingError
        {
            get
            {

                return _AscEMFPositiveDeviationReadingError;
            }
            set
            {

                if (double.IsNaN(value)) AscEMFPositiveDeviationReadingErrorStr= string.Empty;
                else AscEMFPositiveDeviationReadingErrorStr = DecimalDigitsRound.Round(value,this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _AscEMFPositiveDeviationReadingError, value, () => this.AscEMFPositiveDeviationReadingError);


            }
        }

        public double DescEMFNegativeDeviationReadingError
        {
            get
            {

                return _DescEMFNegativeDeviationReadingError;
            }
            set
            {
                if (double.IsNaN(value)) DescEMFNegativeDeviationReadingErrorStr = string.Empty;
                else DescEMFNegativeDeviationReadingErrorStr = DecimalDigitsRound.Round(value,this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _DescEMFNegativeDeviationReadingError, value, () => this.DescEMFNegativeDeviationReadingError);

            }
        }

        /// <summary>
        /// Non-EMF reading errors follow the same pattern, with TestData.ReferenceDecimalDigits for
        /// the text.
        /// </summary>
        public double AscZeroDeviationReadingError
        {
            get
            {

                return _AscZeroDeviationReadingError;
            }
            set
            {
                if (double.IsNaN(value)) AscZeroDeviationReadingErrorStr = string.Empty;
                else AscZeroDeviationReadingErrorStr = DecimalDigitsRound.Round(value,this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _AscZeroDeviationReadingError, value, () => this.AscZeroDeviationReadingError);

            }
        }
        public double DescZeroDeviationReadingError
        {
            get
            {

                return _DescZeroDeviationReadingError;
            }
            set
            {
                if (double.IsNaN(value)) DescZeroDeviationReadingErrorStr = string.Empty;
                else DescZeroDeviationReadingErrorStr = DecimalDigitsRound.Round(value,this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _DescZeroDeviationReadingError, value, () => this.DescZeroDeviationReadingError);

            }
        }

        /// <summary>
        /// As with the EMF maximum, this value is only stored and formatted here, never calculated
        /// from the ascending and descending errors.
        /// </summary>
        public double MaxZeroDeviationReadingError
        {
            get
            {

                return _MaxZeroDeviationReadingError;
            }
            set
            {

                if (double.IsNaN(value)) MaxZeroDeviationReadingErrorStr = string.Empty;
                else MaxZeroDeviationReadingErrorStr = DecimalDigitsRound.Round(value,this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _MaxZeroDeviationReadingError, value, () => this.MaxZeroDeviationReadingError);

            }
        }
        public double AscPositiveDeviationReadingError
        {
            get
            {

                return _AscPositiveDeviationReadingError;
            }
            set
            {
                if (double.IsNaN(value)) AscPositiveDeviationReadingErrorStr = string.Empty;
                else AscPositiveDeviationReadingErrorStr = DecimalDigitsRound.Round(value,this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _AscPositiveDeviationReadingError, value, () => this.AscPositiveDeviationReadingError);


            }
        }
        public double DescNegativeDeviationReadingError
        {
            get
            {

                return _DescNegativeDeviationReadingError;
            }
            set
            {
                if (double.IsNaN(value)) DescNegativeDeviationReadingErrorStr = string.Empty;
                else DescNegativeDeviationReadingErrorStr = DecimalDigitsRound.Round(value,this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _DescNegativeDeviationReadingError, value, () => this.DescNegativeDeviationReadingError);

            }
        }

        /// <summary>
        /// The hysteresis error is also only stored and formatted. No code here computes it from
        /// the ascending and descending readings.
        /// </summary>
        public double EMFHysteresisError
        {
            get
            {

                return _EMFHysteresisError;
            }
            set
            {
                if (double.IsNaN(value)) EMFHysteresisErrorStr = string.Empty;
                else EMFHysteresisErrorStr = DecimalDigitsRound.Round(value,this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _EMFHysteresisError, value, () => this.EMFHysteresisError);


            }
        }

        /// <summary>
        /// AssignmentData does not parse any reading-error or hysteresis string. Text written to
        /// these properties stays apart from the matching doubles unless the doubles are assigned
        /// directly.
        /// </summary>
        public string AscEMFZeroDeviationReadingErrorStr 
        {
            get
            {

                return _AscEMFZeroDeviationReadingErrorStr;
            }
            set
            {
                SetPropertyValue(ref _AscEMFZeroDeviationReadingErrorStr, value, () => this.AscEMFZeroDeviationReadingErrorStr);

            }
        }

        public string DescEMFZeroDeviationReadingErrorStr
        {
            get
            {

                return _DescEMFZeroDeviationReadingErrorStr;
            }
            set
            {
                SetPropertyValue(ref _DescEMFZeroDeviationReadingErrorStr, value, () => this.DescEMFZeroDeviationReadingErrorStr);

            }
        }
        public string MaxEMFZeroDeviationReadingErrorStr
        {
            get
            {

                return _MaxEMFZeroDeviationReadingErrorStr;
            }
            set
            {
                SetPropertyValue(ref _MaxEMFZeroDeviationReadingErrorStr, value, () => this.MaxEMFZeroDeviationReadingErrorStr);

            }
        }
        public string AscEMFPositiveDeviationReadingErrorStr
        {
            get
            {

                return _AscEMFPositiveDeviationReadingErrorStr;
            }
            set
            {
                SetPropertyValue(ref _AscEMFPositiveDeviationReadingErrorStr, value, () => this.AscEMFPositiveDeviationReadingErrorStr);

            }
        }

        public string DescEMFNegativeDeviationReadingErrorStr
        {
            get
            {

                return _DescEMFNegativeDeviationReadingErrorStr;
            }
            set
            {
                SetPropertyValue(ref _DescEMFNegativeDeviationReadingErrorStr, value, () => this.DescEMFNegativeDeviationReadingErrorStr);

            }
        }

        public string AscZeroDeviationReadingErrorStr 
        {
            get
            {

                return _AscZeroDeviationReadingErrorStr;
            }
            set
            {
                SetPropertyValue(ref _AscZeroDeviationReadingErrorStr, value, () => this.AscZeroDeviationReadingErrorStr);

            }
        }
        public string DescZeroDeviationReadingErrorStr
        {
            get
            {

                return _DescZeroDeviationReadingErrorStr;
            }
            set
            {
                SetPropertyValue(ref _DescZeroDeviationReadingErrorStr, value, () => this.DescZeroDeviationReadingErrorStr);

            }
        }

        /// <summary>
        /// Written by the MaxZeroDeviationReadingError setter. It is empty after a NaN assignment
        /// and null before any assignment.
        /// </summary>
        public string MaxZeroDeviationReadingErrorStr
        {
            get
            {

                return _MaxZeroDeviationReadingErrorStr;
            }
            set
            {
                SetPropertyValue(ref _MaxZeroDeviationReadingErrorStr, value, () => this.MaxZeroDeviationReadingErrorStr);
            }
        }
        public string AscPositiveDeviationReadingErrorStr
        {
            get
            {

                return _AscPositiveDeviationReadingErrorStr;
            }
            set
            {
                SetPropertyValue(ref _AscPositiveDeviationReadingErrorStr, value, () => this.AscPositiveDeviationReadingErrorStr);

            }
        }
        public string DescNegativeDeviationReadingErrorStr
        {
            get
            {

                return _DescNegativeDeviationReadingErrorStr;
            }
            set
            {
                SetPropertyValue(ref _DescNegativeDeviationReadingErrorStr, value, () => this.DescNegativeDeviationReadingErrorStr);

            }
        }

        /// <summary>
        /// Set by the EMFHysteresisError setter. ClearTestData does not clear it.
        /// </summary>
        public string EMFHysteresisErrorStr
        {
            get
            {

                return _EMFHysteresisErrorStr;
            }
            set
            {
                SetPropertyValue(ref _EMFHysteresisErrorStr, value, () => this.EMFHysteresisErrorStr);

            }
        }

        /// <summary>
        /// Two flag pairs track collection of the deviation readings: a collecting flag that
        /// callers switch on and off, and a collected flag that only turns on.
        /// </summary>
        private bool _IsAscPositiveDeviationCollecting = false;
        private bool _IsAscPositiveDeviationCollected = false;

        private bool _IsDescNegativeDeviationCollecting = false;
        private bool _IsDescNegativeDeviationCollected = false;

        public bool IsAscPositiveDeviationCollecting
        {
            get
            {
                return _IsAscPositiveDeviationCollecting;
            }
            set
            {
                // The property name is passed as a string literal instead of a lambda, so renaming
                // the property does not update it.
                SetPropertyValue(ref _IsAscPositiveDeviationCollecting, value, "IsAscPositiveDeviationCollecting");
                // Setting collecting to true latches the collected flag. Setting collecting back
                // to false leaves collected true, and nothing in this class clears it,
                // ClearTestData included.
                if (value) IsAscCPositiveDeviationollected = true;
            }
        }
        /// <summary>
        /// Private setter. Only the IsAscPositiveDeviationCollecting setter writes it, and only
        /// with true. The property name and the literal passed to SetPropertyValue both use this
        /// spelling as it stands.
        /// </summary>
        public bool IsAscCPositiveDeviationollected
        {
            get
            {
                return _IsAscPositiveDeviationCollected;
            }
            private set
            {
                SetPropertyValue(ref _IsAscPositiveDeviationCollected, value, "IsAscCPositiveDeviationollected");
            }
        }

        public bool IsDescNegativeDeviationCollecting
        {
            get
            {
                return _IsDescNegativeDeviationCollecting;
            }
            set
            {
                // Same latch as the ascending pair. Once this becomes true,
                // IsDescNegativeDeviationCollected stays true for the life of the object.
                SetPropertyValue(ref _IsDescNegativeDeviationCollecting, value, "IsDescNegativeDeviationCollecting");
                if (value) IsDescNegativeDeviationCollected = true;
            }
        }
        /// <summary>
        /// Private setter, written only by the IsDescNegativeDeviationCollecting setter, and only
        /// with true.
        /// </summary>
        public bool IsDescNegativeDeviationCollected
        {
            get
            {
                return _IsDescNegativeDeviationCollected;
            }
            private set
            {
                SetPropertyValue(ref _IsDescNegativeDeviationCollected, value, "IsDescNegativeDeviationCollected");
            }
        }


        #endregion

        /// <summary>
        /// Parses each of the sixteen measurement strings with double.TryParse, which uses the
        /// current culture. Each parsed value is rounded with RoundDouble45 to the reference or UUT
        /// digit count and assigned through the property, whose setter then rewrites the string
        /// from the rounded number. A string that fails to parse, including a null one or the empty
        /// string left by a NaN, leaves its double as it was. For example, "" or "abc" keeps a NaN
        /// value NaN.
        /// </summary>
        public override void AssignmentData()
        {
            // One variable is reused for every field. It is read only after TryParse returned
            // true, so a failed parse never carries an earlier value into a later field.
            double val;
            // Round-trip example under a culture that uses '.' as the decimal separator: typed
            // text "1.5" parses to 1.5, is rounded to ReferenceDecimalDigits, and is stored in
            // AscRefEMFZeroDeviationValue, whose setter then replaces the typed text with the
            // formatted one.
            if (double.TryParse(AscRefEMFZeroDeviationValueStr, out val)) AscRefEMFZeroDeviationValue = DecimalDigitsRound.RoundDouble45(val, this.TestData.ReferenceDecimalDigits);
            if (double.TryParse(DescRefEMFZeroDeviationValueStr, out val)) DescRefEMFZeroDeviationValue = DecimalDigitsRound.RoundDouble45(val, this.TestData.ReferenceDecimalDigits);
            if (double.TryParse(AscRefEMFPositiveDeviationValueStr, out val)) AscRefEMFPositiveDeviationValue = DecimalDigitsRound.RoundDouble45(val, this.TestData.ReferenceDecimalDigits);
            if (double.TryParse(DescRefEMFNegativeDeviationValueStr, out val)) DescRefEMFNegativeDeviationValue = DecimalDigitsRound.RoundDouble45(val, this.TestData.ReferenceDecimalDigits);

            // The non-EMF Ref readings use the same reference digit count for the parse-time
            // rounding and the rewritten text.
            if (double.TryParse(AscRefZeroDeviationValueStr, out val))  AscRefZeroDeviationValue = DecimalDigitsRound.RoundDouble45(val, this.TestData.ReferenceDecimalDigits);
            if (double.TryParse(DescRefZeroDeviationValueStr, out val))  DescRefZeroDeviationValue = DecimalDigitsRound.RoundDouble45(val, this.TestData.ReferenceDecimalDigits);
            if (double.TryParse(AscRefPositiveDeviationValueStr, out val)) AscRefPositiveDeviationValue = DecimalDigitsRound.RoundDouble45(val, this.TestData.ReferenceDecimalDigits);
             if (double.TryParse(DescRefNegativeDeviationValueStr, out val)) DescRefNegativeDeviationValue  = DecimalDigitsRound.RoundDouble45(val, this.TestData.ReferenceDecimalDigits);

            // From here on the UUT readings switch to UUTDecimalDigits for both the rounding and
            // the text.
            if (double.TryParse(AscUUTEMFZeroDeviationValueStr, out val)) AscUUTEMFZeroDeviationValue = DecimalDigitsRound.RoundDouble45(val, this.TestData.UUTDecimalDigits);
            if (double.TryParse(DescUUTEMFZeroDeviationValueStr, out val)) DescUUTEMFZeroDeviationValue = DecimalDigitsRound.RoundDouble45(val, this.TestData.UUTDecimalDigits);
            if (double.TryParse(AscUUTEMFPositiveDeviationValueStr, out val)) AscUUTEMFPositiveDeviationValue  = DecimalDigitsRound.RoundDouble45(val, this.TestData.UUTDecimalDigits);
             if (double.TryParse(DescUUTEMFNegativeDeviationValueStr, out val)) DescUUTEMFNegativeDeviationValue = DecimalDigitsRound.RoundDouble45(val, this.TestData.UUTDecimalDigits);

            // The braces change nothing. This line behaves like the lines around it.
            if (double.TryParse(AscUUTZeroDeviationValueStr, out val)){ AscUUTZeroDeviationValue = DecimalDigitsRound.RoundDouble45(val, this.TestData.UUTDecimalDigits);}
            if (double.TryParse(DescUUTZeroDeviationValueStr, out val)) DescUUTZeroDeviationValue = DecimalDigitsRound.RoundDouble45(val, this.TestData.UUTDecimalDigits);
            if (double.TryParse(AscUUTPositiveDeviationValueStr, out val)) AscUUTPositiveDeviationValue = DecimalDigitsRound.RoundDouble45(val, this.TestData.UUTDecimalDigits);
             if (double.TryParse(DescUUTNegativeDeviationValueStr, out val)) DescUUTNegativeDeviationValue = DecimalDigitsRound.RoundDouble45(val, this.TestData.UUTDecimalDigits);

            
           
        }

        /// <summary>
        /// The chained assignment sets all sixteen measurement doubles to NaN, right to left, and
        /// each setter empties its display string. Reading errors, the hysteresis error and the
        /// collection flags are not reset here.
        /// </summary>
        public override void ClearTestData()
        {
            AscRefEMFZeroDeviationValue = DescRefEMFZeroDeviationValue = AscRefEMFPositiveDeviationValue = DescRefEMFNegativeDeviationValue = AscRefZeroDeviationValue = DescRefZeroDeviationValue = AscRefPositiveDeviationValue = DescRefNegativeDeviationValue = AscUUTEMFZeroDeviationValue = DescUUTEMFZeroDeviationValue = AscUUTEMFPositiveDeviationValue = DescUUTEMFNegativeDeviationValue = AscUUTZeroDeviationValue = DescUUTZeroDeviationValue = AscUUTPositiveDeviationValue = DescUUTNegativeDeviationValue = double.NaN;
        }
        /// <summary>
        /// Always reports the data as valid, without checking any field.
        /// </summary>
        public override bool ValidData()
        {
            return true;
        }
    }
}
