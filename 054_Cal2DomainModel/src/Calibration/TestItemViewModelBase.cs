/*
 * Abstract base for view models that edit a record's test items. Subclasses supply the view name
 * and implement Save, Cancel, InitializationItem and Validate, and the base wires Save and Cancel
 * to commands for binding. The three-argument constructor keeps the given as-found and as-left
 * data only in the backup properties and leaves the working AsFoundTestData and AsLeftTestData for
 * the subclass to fill.
 */
using System;

using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.DomainModel.Calibration
{
    public abstract class TestItemViewModelBase : ViewModel
    {
        #region Abstract Property&&Method
        public abstract String View { get; }
        public abstract void Save();
        public abstract void Cancel();
        public abstract void InitializationItem();
        public abstract Boolean Validate();
        #endregion

        #region BaseProperty
        private string _Title;
        /// <summary>
        /// Get or set Title
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, () => Title); }
        }

        private bool _JJGCalibrationMode;
        /// <summary>
        /// Get or set JJG469Mode
        /// </summary>
        public bool JJGCalibrationMode
        {
            get { return _JJGCalibrationMode; }
            set { SetPropertyValue(ref _JJGCalibrationMode, value, () => JJGCalibrationMode); }
        }

        private TestDataBase _AsFoundTestData;
        /// <summary>
        /// Get or set AsFoundTestData
        /// </summary>
        public TestDataBase AsFoundTestData
        {
            get { return _AsFoundTestData; }
            set { SetPropertyValue(ref _AsFoundTestData, value, () => AsFoundTestData); }
        }

        private TestDataBase _BackUpAsFoundTestData;
        /// <summary>
        /// Get or set BackUpAsFoundTestData
        /// </summary>
        public TestDataBase BackUpAsFoundTestData
        {
            get { return _BackUpAsFoundTestData; }
            set { SetPropertyValue(ref _BackUpAsFoundTestData, value, () => BackUpAsFoundTestData); }
        }

        private TestDataBase _AsLeftTestData;
        /// <summary>
        /// Get or set AsLeftTestData
        /// </summary>
        public TestDataBase AsLeftTestData
        {
            get { return _AsLeftTestData; }
            set { SetPropertyValue(ref _AsLeftTestData, value, () => AsLeftTestData); }
        }

        private TestDataBase _BackUpAsLeftTestData;
        /// <summary>
        /// Get or set BackUpAsLeftTestData
        /// </summary>
        public TestDataBase BackUpAsLeftTestData
        {
            get { return _BackUpAsLeftTestData; }
            set { SetPropertyValue(ref _BackUpAsLeftTestData, value, () => BackUpAsLeftTestData); }
        }
        #endregion

        #region BaseCommand

        /// <summary>
        /// Save data command.
        /// </summary>
        public IDelegateCommand SaveCommand { get; private set; }

        /// <summary>
        /// Cancel 
        /// </summary>
        public IDelegateCommand CancelCommand { get; private set; }


        #endregion

        #region Constructors

        public TestItemViewModelBase()
        {
            // The lambdas call the abstract methods when the command runs, so whichever subclass
            // override exists at that time is what executes.
            SaveCommand = new DelegateCommand(()=>Save());
            CancelCommand = new DelegateCommand(()=>Cancel());
        }

        public TestItemViewModelBase(TestDataBase asFoundtd,TestDataBase asLefttd,bool isShowAsFound):this()
        {
            // Both arguments go only into the backup properties; AsFoundTestData and
            // AsLeftTestData stay null until a subclass sets them.
            this.BackUpAsFoundTestData = asFoundtd;
            this.BackUpAsLeftTestData = asLefttd;
            // The flag passed as isShowAsFound becomes JJGCalibrationMode; the parameterless
            // constructor leaves it false.
            this.JJGCalibrationMode = isShowAsFound;
        }

        #endregion
    }
}
