/*
 * View model for one DUT in a space temperature field test program; it pairs the DUT's info with
 * its calibration task and the test data shown for it. The constructor reuses the DUT's stored
 * as-found data from the task's records and runs CalculateAllPoints on it. When no such data
 * exists, it builds new test data of the type the test program names.
 */
using Cal2.Core;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using NPOI.HSSF.UserModel;
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Windows;

namespace Cal2.Wpf.Modules.TempFieldTestProgram
{
    public class TempFieldDUTPanel : ViewModel
    {
        #region Constructors

        public TempFieldDUTPanel(SpaceTemperatureFieldUUTInfo uutInfo, TempFieldTestProgramViewModeBase viewModel)
        {
            this.TestProgramVM = viewModel;
            this.CalTask = viewModel.CalibrationTask;
            this.UUTInfo = uutInfo;
            // A record is looked up by UUTID only when the DUT, the record dictionary and a
            // matching key all exist. AsFoundData of any other type leaves TestData null.
            if (this.UUTInfo != null && this.CalTask.DUTRecords != null && this.CalTask.DUTRecords.ContainsKey(this.UUTInfo.UUTID))
            {
                this.CalRecord = this.CalTask.DUTRecords[this.UUTInfo.UUTID];
                if (this.CalRecord != null)
                    this.TestData = this.CalRecord.AsFoundData as SpaceTemperatureFieldTestDataBase;
            }
            if (TestData == null)
            {
                if (viewModel.TestDataReflectionType != null)
                {
                    // The profile receives the task's configuration before it is passed to the
                    // test data constructor.
                    CalTask.CalProfile.UUTConfiguration = CalTask.CalConfiguration;
                    // Created by reflection through a constructor taking the UUT info, the profile
                    // and false. When the program gives no type, TestData stays null.
                    TestData = Activator.CreateInstance(viewModel.TestDataReflectionType, new object[]
                                                                                              {
                                                                                                  this.UUTInfo,
                                                                                                  CalTask.CalProfile,
                                                                                                  false
                                                                                              }) as
                           SpaceTemperatureFieldTestDataBase;
                }
            }
            else
            {
                // Only data loaded from an existing record has CalculateAllPoints run on it; newly
                // created data does not.
                TestData.CalculateAllPoints();
            }
        }

        #endregion Constructors

        #region Properties

        // Components

        private TempFieldTestProgramViewModeBase _TestProgramVM;
        public TempFieldTestProgramViewModeBase TestProgramVM
        {
            get { return _TestProgramVM; }
            set
            {
                this.SetPropertyValue(ref _TestProgramVM, value, () => this.TestProgramVM);
            }
        }
        private TempFieldCalTask _CalTask;
        public TempFieldCalTask CalTask
        {
            get { return _CalTask; }
            set { this.SetPropertyValue(ref _CalTask, value, "CalTask"); }
        }

        private SpaceTemperatureFieldUUTInfo _UUTInfo;
        public SpaceTemperatureFieldUUTInfo UUTInfo
        {
            get { return _UUTInfo; }
            set { this.SetPropertyValue(ref _UUTInfo, value, "UUTInfo"); }
        }

        private CalibrationRecord _CalRecord;
        public CalibrationRecord CalRecord
        {
            get { return _CalRecord; }
            set { this.SetPropertyValue(ref _CalRecord, value, "CalRecord"); }
        }

        private SpaceTemperatureFieldTestDataBase _TestData;
        public SpaceTemperatureFieldTestDataBase TestData
        {
            get { return _TestData; }
            set { this.SetPropertyValue(ref _TestData, value, "TestData"); }
        }
        private string _CalRemark;
        public string CalRemark
        {
            get { return _CalRemark; }
            set { this.SetPropertyValue(ref _CalRemark, value, "CalRemark"); }
        }

        #endregion Properties

        /// <summary>
        /// Set only through MEF composition; when the panel is built with its constructor and not
        /// composed, it stays null.
        /// </summary>
        [Import]
        public IUIVisualizer _uiVisualizer = null;
    }
}
