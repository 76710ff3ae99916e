/*
 * Edits and grades the pressure-reading test item of a pressure-gauge calibration record, keeping
 * an As Found and an As Left data set beside the backup copies inherited from the base class.
 * InitializationItem loads the working sets from their backups' BuildData bytes, and IntialData
 * fills in gauge info, display flags and, for an empty set, a default profile and rows. Commands
 * then create, copy, delete or regenerate those sets, and Calculate grades them with message
 * boxes. Save pushes the working rows and profile into the backups, grades them there and closes.
 * JJGCalibrationMode decides whether both sets or only As Found are handled.
 */
using System;
using System.Linq;
using System.Text;
using Cal2.Core;
using Cal2.Windows.Interfaces;
using System.ComponentModel.Composition;
using System.Windows.Data;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Device.Interfaces;
using Cal2.Wpf.Modules.DataProgramBase;
using System.Collections.ObjectModel;
using Cal2.Wpf.Helpers;

using Cal2.Util;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.DataCenter.Controls;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DataAccess.DataClass;
using System.Windows;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels.JJG875_2005_YLJDataProgramItemsViewModel
{
    /// <summary>
    /// Exported under this key, with View returning a fixed view name set in the constructor. The
    /// class relies on the base members AsFoundTestData, AsLeftTestData, their BackUp counterparts
    /// and JJGCalibrationMode. It casts every data set to JJG875_2005_TestData, so a set of another
    /// type becomes null after the cast and fails on first member access.
    /// </summary>
    [ExportViewModel("Cal2DataProgram_JJG875_2005_YLJReadingErrorItemViewModel")]
    public class JJG875_2005YLJReadingErrorItemViewModel : Cal2.DomainModel.Calibration.TestItemViewModelBase
    {
        /// <summary>
        /// 获取上次校准数据命令
        /// </summary>
        public IDelegateCommand GetLastTimePressureDataCommand { get; private set; }

        /// <summary>
        /// Assigned once in the constructor and only read through View; there is no setter, so the
        /// name cannot change after construction.
        /// </summary>
        private string _View;
        /// <summary>
        /// ViewName
        /// </summary>
        public override string View
        {
            get { return _View; }
        }

        /// <summary>
        /// Filled by IntialData from the loaded set's UUTInfo. NewCalibrationProfile reads its
        /// Range and RangeType, and GetLastTimePressureData passes it to the lookup dialog, so both
        /// need IntialData to have run first.
        /// </summary>
        private PressureGaugeInfo _PressureGaugeInfo;
        /// <summary>
        /// 被校差压表相关信息（只读）
        /// </summary>
        public PressureGaugeInfo PressureGaugeInfo
        {
            get { return _PressureGaugeInfo; }
            set { this.SetPropertyValue(ref _PressureGaugeInfo, value, "PressureGaugeInfo"); }
        }        

        /// <summary>
        /// Set by IntialData: false when the loaded set already had rows, and true when it had none
        /// and default rows were generated.
        /// </summary>
        private bool _IsNew;
        /// <summary>
        /// 是否已创建数据
        /// </summary>
        public bool IsNew
        {
            get { return _IsNew; }
            set { this.SetPropertyValue(ref _IsNew, value, "IsNew"); }
        }

        /// <summary>
        /// These three flags are derived in IntialData from the loaded set's item statuses, and an
        /// item whose status is NotCalibration is hidden. When both sets are loaded, the As Left
        /// call runs last, so its statuses decide.
        /// </summary>
        private bool _IsShowReadingError;
        /// <summary>
        /// 是否显示示值误差
        /// </summary>
        public bool IsShowReadingError
        {
            get { return _IsShowReadingError; }
            set { this.SetPropertyValue(ref _IsShowReadingError, value, "IsShowReadingError"); }
        }

        private bool _IsShowStabilityError;
        /// <summary>
        /// 是否显示稳定性误差
        /// </summary>
        public bool IsShowStabilityError
        {
            get { return _IsShowStabilityError; }
            set { this.SetPropertyValue(ref _IsShowStabilityError, value, "IsShowStabilityError"); }
        }

        private bool _IsShowHysteresisError;
        /// <summary>
        /// 是否显示回差误差
        /// </summary>
        public bool IsShowHysteresisError
        {
            get { return _IsShowHysteresisError; }
            set { this.SetPropertyValue(ref _IsShowHysteresisError, value, "IsShowHysteresisError"); }
        }

        /// <summary>
        /// The create, copy, delete and calibration-mode initialization paths update these two
        /// flags next to the data set properties themselves.
        /// </summary>
        private bool _IsHasAsFoundData;
        /// <summary>
        /// 是否存在As Found Data
        /// </summary>
        public bool IsHasAsFoundData
        {
            get { return _IsHasAsFoundData; }
            set { this.SetPropertyValue(ref _IsHasAsFoundData, value, "IsHasAsFoundData"); }
        }

        private bool _IsHasAsLeftData;
        /// <summary>
        /// 是否存在As Left Data
        /// </summary>
        public bool IsHasAsLeftData
        {
            get { return _IsHasAsLeftData; }
            set { this.SetPropertyValue(ref _IsHasAsLeftData, value, "IsHasAsLeftData"); }
        }
        
        /// <summary>
        /// Set by IntialData from the loaded set's profile and replaced with the dialog's profile
        /// when NewCalibrationProfile is accepted; it is also handed with the gauge to the
        /// last-data dialog.
        /// </summary>
        private CalibrationProfileBase _Profile;
        /// <summary>
        /// 当前校准方案
        /// </summary>
        public CalibrationProfileBase Profile
        {
            get { return _Profile; }
            set { this.SetPropertyValue(ref _Profile, value, "Profile"); }
        }
                
        /// <summary>
        /// 计算命令
        /// </summary>
        public IDelegateCommand CalculateCommand { get; private set; }

        /// <summary>
        /// 新建校准方案命令
        /// </summary>
        public IDelegateCommand NewCalibrationProfileCommand { get; private set; }

        /// <summary>
        /// 新建As Found Data命令
        /// </summary>
        public IDelegateCommand NewAsFoundTestDataCommand { get; private set; }

        /// <summary>
        /// 复制As Left到As Found命令
        /// </summary>
        public IDelegateCommand CopyAsLeftToAsFoundTestDataCommand { get; private set; }
        
        /// <summary>
        /// 新建As Left Data命令
        /// </summary>
        public IDelegateCommand NewAsLeftTestDataCommand { get; private set; }

        /// <summary>
        /// 复制As Found到As Left命令
        /// </summary>
        public IDelegateCommand CopyAsFoundToAsLeftTestDataCommand { get; private set; }

        /// <summary>
        /// 删除As Found Data命令
        /// </summary>
        public IDelegateCommand DeleteAsFoundTestDataCommand { get; private set; }

        /// <summary>
        /// 删除As Left Data命令
        /// </summary>
        public IDelegateCommand DeleteAsLeftTestDataCommand { get; private set; }

        /// <summary>
        /// Supplied by MEF composition after construction, so it is still null inside the
        /// constructor. It opens the profile and last-data dialogs by their view keys and returns a
        /// bool?, of which only true is treated as acceptance.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;
                        
        /// <summary>
        /// 构造函数
        /// </summary>
        public JJG875_2005YLJReadingErrorItemViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_JJG875_2005YLJReadingErrorItemView";

            // Each command wraps one private handler and no can-execute predicate is passed, so
            // whether a command may run rests on the view and on the checks inside each handler.
            CalculateCommand = new DelegateCommand(Calculate);
            NewCalibrationProfileCommand = new DelegateCommand(NewCalibrationProfile);
            NewAsFoundTestDataCommand = new DelegateCommand(NewAsFoundTestData);
            CopyAsLeftToAsFoundTestDataCommand = new DelegateCommand(CopyAsLeftToAsFoundTestData);
            NewAsLeftTestDataCommand = new DelegateCommand(NewAsLeftTestData);
            CopyAsFoundToAsLeftTestDataCommand = new DelegateCommand(CopyAsFoundToAsLeftTestData);
            DeleteAsFoundTestDataCommand = new DelegateCommand(DeleteAsFoundTestData);
            DeleteAsLeftTestDataCommand = new DelegateCommand(DeleteAsLeftTestData);
            GetLastTimePressureDataCommand = new DelegateCommand(GetLastTimePressureData);
        }
        
        /// <summary>
        /// 计算
        /// </summary>
        private void Calculate()
        {           
            //检定：1）As found和As left数据均满足测量规范时，测试项为合格，此时示值误差写入到校准证书上面；
            //2）测试数据未填写完整时，测试项为不合格，但要给个提示框“有缺项数据”，同时检定证书上不显示示值误差带与数据。            
            //3）测试数据填写完整，若As found和As left中有一个项目的数据不满足测量规范时，测试项为不合格，测试数据填写到检定证书上面           
            if (base.JJGCalibrationMode)
            {
                // The success flags start true and are only cleared by grading, so a null set is
                // skipped and counts as passed. With only As Left present, the outcome rests on As
                // Left alone.
                bool bSuccess = true;
                string strFoundResult = string.Empty;
                bool bLeftSuccess = true;
                string strLeftResult = string.Empty;

                if (AsFoundTestData != null)
                {
                    
                    JJG875_2005_TestData testData = AsFoundTestData as JJG875_2005_TestData;
                    //修改校准数据的计算方式，以前需要进行保存操作后才能取到校准数据，现在不需进行操作可随时取到校准数据
                    testData.AssignmentData();

                    // IsValidPressureData chooses between grading and the incomplete-data path.
                    // The text returned by CalculateAllSetpoints is kept and shown only if this
                    // set ends up failing.
                    if (testData.IsValidPressureData())
                    {
                        strFoundResult = testData.CalculateAllSetpoints();                        

                        // Reading error must be Pass, while hysteresis and stability fail the set
                        // only when they are calibrated and not Pass, so an item marked
                        // NotCalibration never counts against it. Example: ReadingError Pass,
                        // Hysteresis NotCalibration and Stability Pass leave bSuccess true.
                        if (testData.TestItemOfReadingError != CalibrationRecordTestItemStatus.Pass)
                            bSuccess = false;

                        if (testData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration && testData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass)
                            bSuccess = false;

                        if (testData.TestItemOfStability != CalibrationRecordTestItemStatus.NotCalibration && testData.TestItemOfStability != CalibrationRecordTestItemStatus.Pass)
                            bSuccess = false;
                    }
                    else
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETEDATA"));

                        // Reading error is set to InCalibration unconditionally, while hysteresis
                        // keeps a NotCalibration status. Stability and its maximum are not touched
                        // on this path.
                        testData.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                        if(testData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                            testData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;

                        testData.MaxReadingError = double.NaN;      //缺项数据执行“计算”操作时，校准证书上不显示示值误差带与数据
                        testData.MaxHysteresisError = double.NaN;

                        // Returning here skips the As Left set and the final summary, so the user
                        // sees only the incomplete-data message and As Left keeps whatever
                        // statuses it had.
                        return;
                    }

                }

                if (AsLeftTestData != null)
                {
                    
                    // As Left is graded the same way, but its results go into bLeftSuccess and
                    // strLeftResult so the summary can label each set's failures separately.
                    JJG875_2005_TestData testData = AsLeftTestData as JJG875_2005_TestData;
                    //修改校准数据的计算方式，以前需要进行保存操作后才能取到校准数据，现在不需进行操作可随时取到校准数据
                    testData.AssignmentData();
                    if (testData.IsValidPressureData())
                    {
                        strLeftResult = testData.CalculateAllSetpoints();

                        if (testData.TestItemOfReadingError != CalibrationRecordTestItemStatus.Pass)
                            bLeftSuccess = false;

                        if (testData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration && testData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass)
                            bLeftSuccess = false;

                        if (testData.TestItemOfStability != CalibrationRecordTestItemStatus.NotCalibration && testData.TestItemOfStability != CalibrationRecordTestItemStatus.Pass)
                            bLeftSuccess = false;
                    }
                    else
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETEDATA"));

                        testData.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                        if(testData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                            testData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;

                        testData.MaxReadingError = double.NaN;      //缺项数据执行“计算”操作时，校准证书上不显示示值误差带与数据
                        testData.MaxHysteresisError = double.NaN;

                        // An incomplete As Left returns after As Found has already been graded. As
                        // Found's statuses stay as calculated, but no pass/fail summary is shown.
                        return;
                    }

                }

                // The summary collects only failing sets, each prefixed by its localized label, a
                // colon and a line break. Example: if As Found passes and As Left fails, the text
                // is the As Left label, a newline, then strLeftResult. Empty text means both
                // passed, and the qualified message is shown.
                string strResult = string.Empty;

                if(!bSuccess)
                    strResult += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA") + ":\r\n" + strFoundResult;

                if(!bLeftSuccess)
                    strResult += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATA") + ":\r\n" + strLeftResult;

                if (string.IsNullOrEmpty(strResult))
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_QUALIFIED"));
                else
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UNQUALIFIED") + "\r\n" + strResult);
            }
            //修改、查看
            else
            {
                // Outside calibration mode only As Found is graded, and it must exist because it
                // is cast and used without a null check. The pass rules match the calibration
                // branch, and the verdict message is shown directly here.
                bool bSuccess = true;
                string strFoundResult = string.Empty;

                JJG875_2005_TestData testData = AsFoundTestData as JJG875_2005_TestData;
                //修改校准数据的计算方式，以前需要进行保存操作后才能取到校准数据，现在不需进行操作可随时取到校准数据
                testData.AssignmentData();
                if (testData.IsValidPressureData())
                {
                    strFoundResult = testData.CalculateAllSetpoints();

                    if (testData.TestItemOfReadingError != CalibrationRecordTestItemStatus.Pass)
                        bSuccess = false;

                    if (testData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration && testData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass)
                        bSuccess = false;

                    if (testData.TestItemOfStability != CalibrationRecordTestItemStatus.NotCalibration && testData.TestItemOfStability != CalibrationRecordTestItemStatus.Pass)
                        bSuccess = false;

                    if (bSuccess)
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_QUALIFIED"));
                    else
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UNQUALIFIED") + "\r\n" + strFoundResult);
                }
                else
                {
                    // Unlike the calibration branch, there is nothing after this path, so the
                    // method simply ends once the items are marked and the maxima are cleared.
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                            LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETEDATA"));

                    testData.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                    if(testData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                        testData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;

                    testData.MaxReadingError = double.NaN;      //缺项数据执行“计算”操作时，校准证书上不显示示值误差带与数据
                    testData.MaxHysteresisError = double.NaN;

                }
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        public override void Save()
        {
            // 校准、核查、技术要求检验执行单
            if (base.JJGCalibrationMode)
            {
                //提供更多的修改数据方式，可以修改原数据，也可以通过修改备份数据实现数据保存。
                if (AsFoundTestData != null)
                {
                    // AssignmentData refreshes the working set's PressureData from what was
                    // entered before it is handed to the backup. The gauge is cast to
                    // DigitalPressureGaugeInfo only to read Resolution when a backup has to be
                    // created.
                    JJG875_2005_TestData testData = AsFoundTestData as JJG875_2005_TestData;
                    DigitalPressureGaugeInfo uut = AsFoundTestData.UUTInfo as DigitalPressureGaugeInfo;
                    testData.AssignmentData();

                    // A backup is created only when none exists, for example when the set was made
                    // by a New or Copy command after loading. Its ReferenceDecimalDigits is first
                    // copied from the working set and then overwritten with UUTDecimalDigits + 1,
                    // so if GetDataDigits yields 3 for the resolution, the reference gets 4.
                    if (BackUpAsFoundTestData == null && AsFoundTestData != null)
                    {
                        BackUpAsFoundTestData = new JJG875_2005_TestData(AsFoundTestData.UUTInfo, AsFoundTestData.Profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                        BackUpAsFoundTestData.DataType = TestDataType.AsFound;
                        BackUpAsFoundTestData.ReferenceDecimalDigits = testData.ReferenceDecimalDigits;
                        BackUpAsFoundTestData.UUTInfo = testData.UUTInfo;
                        BackUpAsFoundTestData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uut.Resolution);
                        BackUpAsFoundTestData.ReferenceDecimalDigits = BackUpAsFoundTestData.UUTDecimalDigits + 1;
                    }

                    // The backup receives the working set's PressureData and Profile and is then
                    // graded itself, so the saved data carries statuses and maxima computed from
                    // these rows. An incomplete set is marked InCalibration without any message,
                    // because Save never stops on it.
                    JJG875_2005_TestData testBackData = BackUpAsFoundTestData as JJG875_2005_TestData;
                    testBackData.PressureData = testData.PressureData;
                    testBackData.Profile = testData.Profile;

                    if (testBackData.IsValidPressureData())
                    {
                        testBackData.CalculateAllSetpoints();
                    }
                    else
                    {
                        testBackData.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                        if(testBackData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                            testBackData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    // Dropping the backup when the working set has been deleted is what makes a
                    // delete stick. If the backup were kept, the next InitializationItem would
                    // reload the old set from it.
                    if (BackUpAsFoundTestData != null && AsFoundTestData == null)
                    {
                        BackUpAsFoundTestData = null;
                    }
                }
                              
                if (AsLeftTestData != null)
                {                    
                    JJG875_2005_TestData testData = AsLeftTestData as JJG875_2005_TestData;
                    DigitalPressureGaugeInfo uut = AsLeftTestData.UUTInfo as DigitalPressureGaugeInfo;
                    testData.AssignmentData();
                    
                    if (BackUpAsLeftTestData == null && AsLeftTestData != null)
                    {
                        BackUpAsLeftTestData = new JJG875_2005_TestData(AsLeftTestData.UUTInfo, AsLeftTestData.Profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                        BackUpAsLeftTestData.DataType = TestDataType.AsLeft;
                        BackUpAsLeftTestData.ReferenceDecimalDigits = testData.ReferenceDecimalDigits;
                        BackUpAsLeftTestData.UUTInfo = testData.UUTInfo;
                        BackUpAsLeftTestData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uut.Resolution);
                        BackUpAsLeftTestData.ReferenceDecimalDigits = BackUpAsLeftTestData.UUTDecimalDigits + 1;
                    }

                    JJG875_2005_TestData testBackData = BackUpAsLeftTestData as JJG875_2005_TestData;
                    testBackData.PressureData = testData.PressureData;
                    testBackData.Profile = testData.Profile;
                    
                    if (testBackData.IsValidPressureData())
                    {
                        testBackData.CalculateAllSetpoints();
                    }
                    else
                    {
                        testBackData.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                        if (testBackData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                            testBackData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    }                    
                }
                else
                {
                    if (BackUpAsLeftTestData != null && AsLeftTestData == null)
                    {
                        BackUpAsLeftTestData = null;
                    }
                }
            }
            else
            {               
                // Outside calibration mode, both As Found and its backup are cast and used without
                // null checks, so both must already exist; no backup is created on this path.
                JJG875_2005_TestData testData = AsFoundTestData as JJG875_2005_TestData;
                JJG875_2005_TestData testBackData = BackUpAsFoundTestData as JJG875_2005_TestData;
                testData.AssignmentData();
                testBackData.PressureData = testData.PressureData;
                testBackData.Profile = testData.Profile;
                
                if (testBackData.IsValidPressureData())
                {
                    testBackData.CalculateAllSetpoints();
                }
                else
                {
                    testBackData.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                    if (testBackData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                        testBackData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            
            // Save ends by raising a close request with true even when a set was incomplete.
            // Cancel raises it with false and writes nothing into the backups.
            this.RaiseCloseRequest(true);            
        }

        /// <summary>
        /// 取消
        /// </summary>
        public override void Cancel()
        {
            this.RaiseCloseRequest(false);
        }

        /// <summary>
        /// 验证数据的有效性（true：有效；false：无效）
        /// </summary>
        /// <returns>true：有效；false：无效</returns>
        public override bool Validate()
        {
            // Only the backups are checked, so the gauge data validated is the UUTInfo stored with
            // the saved or loaded sets, not the working sets.
            bool valid = true;

            if (BackUpAsFoundTestData != null)
            {
                
                // The cast expects a PressureGaugeInfo. A NaN Resolution or FSPercent marks the
                // data invalid.
                PressureGaugeInfo pressureGaugeInfo = BackUpAsFoundTestData.UUTInfo as PressureGaugeInfo;

                // Because && binds tighter than ||, the range fails when either bound is NaN, or
                // when at least one bound is positive and Down >= Up. Example: Down 10 and Up 5
                // fail, while Down -10 and Up -20 have no positive bound and pass this test,
                // leaving only IsEmpty to judge them.
                if ((double.IsNaN(pressureGaugeInfo.Range.Down.P) || double.IsNaN(pressureGaugeInfo.Range.Up.P))
                    || ((pressureGaugeInfo.Range.Down.P > 0) || (pressureGaugeInfo.Range.Up.P > 0))
                    && pressureGaugeInfo.Range.Down.P >= pressureGaugeInfo.Range.Up.P)
                    valid = false;

                // Each failing check only clears valid and nothing returns early, so both backups
                // are examined before the result is returned.
                if (pressureGaugeInfo.Range.IsEmpty())
                    valid = false;
                if (double.IsNaN(pressureGaugeInfo.Resolution) 
                    || double.IsNaN(pressureGaugeInfo.Accuracy.FSPercent))
                    valid = false;
            }

            if (BackUpAsLeftTestData != null)
            {
                
                // The As Left backup gets the same three checks, and valid stays false if either
                // backup failed.
                PressureGaugeInfo pressureGaugeInfo = BackUpAsLeftTestData.UUTInfo as PressureGaugeInfo;

                if ((double.IsNaN(pressureGaugeInfo.Range.Down.P) || double.IsNaN(pressureGaugeInfo.Range.Up.P))
                   || ((pressureGaugeInfo.Range.Down.P > 0) || (pressureGaugeInfo.Range.Up.P > 0))
                   && pressureGaugeInfo.Range.Down.P >= pressureGaugeInfo.Range.Up.P)
                    valid = false;

                if (pressureGaugeInfo.Range.IsEmpty())
                    valid = false;
                if (double.IsNaN(pressureGaugeInfo.Resolution) 
                    || double.IsNaN(pressureGaugeInfo.Accuracy.FSPercent))
                    valid = false;
                
            }
            
            return valid;
        }

        /// <summary>
        /// 新建校准方案
        /// </summary>
        private void NewCalibrationProfile()
        {
            // A Vacuum range type opens the profile dialog in vacuum mode through its second
            // argument; any other range type opens it normally.
            bool isVacuumMode = false;
            if (PressureGaugeInfo.Range.RangeType == PressureRangeType.Vacuum)
                isVacuumMode = true;

            // A profile is created only when none exists, with a set-point count taken from global
            // settings: FSPercent 0.05 or less takes ZeroPointZeroFiveAccuracySetPointNumber,
            // otherwise ZeroPointOneAccuracySetPointNumber. When both sets exist, the As Left
            // check runs second and its gauge wins. For example, As Found at 0.02 and As Left at
            // 0.1 end with the ZeroPointOne count.
            if (Profile == null)
            {
                Profile = new PressureCalibrationProfile();

                if (AsFoundTestData != null)
                {
                    DigitalPressureGaugeInfo pressureGauge = AsFoundTestData.UUTInfo as DigitalPressureGaugeInfo;
                    if (pressureGauge.Accuracy.FSPercent <= 0.05)
                        Profile.SetPointNumber = GlobalParam.Instance.DigitalPressureGauge.ZeroPointZeroFiveAccuracySetPointNumber;
                    else
                        Profile.SetPointNumber = GlobalParam.Instance.DigitalPressureGauge.ZeroPointOneAccuracySetPointNumber;
                }

                if (AsLeftTestData != null)
                {
                    DigitalPressureGaugeInfo pressureGauge = AsLeftTestData.UUTInfo as DigitalPressureGaugeInfo;
                    if (pressureGauge.Accuracy.FSPercent <= 0.05)
                        Profile.SetPointNumber = GlobalParam.Instance.DigitalPressureGauge.ZeroPointZeroFiveAccuracySetPointNumber;
                    else
                        Profile.SetPointNumber = GlobalParam.Instance.DigitalPressureGauge.ZeroPointOneAccuracySetPointNumber;
                }
            }

            // Range, symmetric division and a negative point count of 3 (only when it is 0) are
            // written into the current profile object before the dialog opens, whether or not the
            // dialog is later accepted.
            PressureCalibrationProfile profile = Profile as PressureCalibrationProfile;

            profile.Range = PressureGaugeInfo.Range;
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            if (profile.NegativeSetPointNumber == 0)
                profile.NegativeSetPointNumber = 3;

            NewCalibrationProfileViewModel viewModel = new NewCalibrationProfileViewModel(profile, isVacuumMode, false, null);            
            // Only a true result counts; false or null leaves Profile unchanged and skips all the
            // row regeneration below.
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_DataCenter_NewCalibrationProfileView", viewModel);

            if(result == true)
            {
                Profile = viewModel.Profile;
            }
            
            // In calibration mode As Left leads when present: its rows are rebuilt, and As Found,
            // if any, is made to match. Without As Left, As Found is rebuilt alone. Outside
            // calibration mode, As Found is rebuilt and must exist.
            if(JJGCalibrationMode)
            {
                if (AsLeftTestData != null)
                {
                    if (result == true)
                    {
                        JJG875_2005_TestData testData = AsLeftTestData as JJG875_2005_TestData;
                        PressureGaugeInfo pressureGauge = AsLeftTestData.UUTInfo as PressureGaugeInfo;
                        // Rows are rebuilt as Cycles passes over all points, and each row starts
                        // with both its ascending and descending reference at the set point.
                        // Example: Cycles 2 with 5 points gives 10 rows, with SequenceNumber 1 to
                        // 5 twice and CycleIndex 0 then 1. Earlier readings go with the replaced
                        // collection.
                        testData.PressureData = new ObservableCollection<RoundTripDigitalPressureGaugeSetPointData>();
                        testData.Profile = viewModel.Profile;
                        testData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pressureGauge.Resolution);
                        testData.ReferenceDecimalDigits = (testData.UUTDecimalDigits + 1);
                        for (int nCycle = 0; nCycle < testData.Profile.Cycles; nCycle++)
                        {
                            for (int nIndex = 0; nIndex < testData.Profile.Points.Count; nIndex++)
                            {
                                RoundTripDigitalPressureGaugeSetPointData setPointData = new RoundTripDigitalPressureGaugeSetPointData();
                                setPointData.TestData = AsLeftTestData;
                                setPointData.CalibrationPoint = testData.Profile.Points[nIndex];
                                setPointData.AscRefValue = testData.Profile.Points[nIndex].SetPoint;
                                setPointData.DescRefValue = testData.Profile.Points[nIndex].SetPoint;
                                setPointData.SequenceNumber = nIndex + 1;
                                setPointData.CycleIndex = nCycle;
                                testData.PressureData.Add(setPointData);
                            }
                        }

                        // Any item that is calibrated goes back to InCalibration with its maximum
                        // set to NaN, because its old result no longer belongs to the new rows.
                        // Items marked NotCalibration stay excluded.
                        if (testData.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
                        {
                            testData.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                            testData.MaxReadingError = double.NaN;
                        }

                        if (testData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                        {
                            testData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                            testData.MaxHysteresisError = double.NaN;
                        }

                        if (testData.TestItemOfStability != CalibrationRecordTestItemStatus.NotCalibration)
                        {
                            testData.TestItemOfStability = CalibrationRecordTestItemStatus.InCalibration;
                            testData.MaxStabilityValueError = double.NaN;
                        }

                        // A ListCollectionView wraps one specific collection, so the grouped view
                        // must be recreated on the new rows. It is grouped by each row's
                        // CycleNumber property.
                        testData.GroupedTestDataList = new ListCollectionView(testData.PressureData);
                        testData.GroupedTestDataList.GroupDescriptions.Clear();
                        testData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));

                        if (AsFoundTestData != null)
                        {
                            // As Found gets the same profile and a Clone of each As Left row, so
                            // both sets share one row layout. Its digit counts come from the As
                            // Left gauge's resolution read above.
                            AsFoundTestData.Profile = viewModel.Profile; //同步复制一份
                            JJG875_2005_TestData testData1 = AsFoundTestData as JJG875_2005_TestData;
                            testData1.PressureData = new ObservableCollection<RoundTripDigitalPressureGaugeSetPointData>();
                            testData1.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pressureGauge.Resolution);
                            testData1.ReferenceDecimalDigits = (testData1.UUTDecimalDigits + 1);
                            for (int i = 0; i < testData.PressureData.Count; i++)
                            {
                                RoundTripDigitalPressureGaugeSetPointData setPointData = testData.PressureData[i].Clone() as RoundTripDigitalPressureGaugeSetPointData;
                                testData1.PressureData.Add(setPointData);
                            }

                            if (testData1.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
                            {
                                testData1.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                                testData1.MaxReadingError = double.NaN;
                            }

                            if (testData1.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                            {
                                testData1.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                                testData1.MaxHysteresisError = double.NaN;
                            }

                            if (testData1.TestItemOfStability != CalibrationRecordTestItemStatus.NotCalibration)
                            {
                                testData1.TestItemOfStability = CalibrationRecordTestItemStatus.InCalibration;
                                testData1.MaxStabilityValueError = double.NaN;
                            }

                            testData1.GroupedTestDataList = new ListCollectionView(testData1.PressureData);
                            testData1.GroupedTestDataList.GroupDescriptions.Clear();
                            testData1.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));
                        }
                    }
                }
                else
                {
                    // Without As Left, As Found is regenerated the same way; it is cast and used
                    // unchecked here, so it must exist.
                    if (result == true)
                    {
                        JJG875_2005_TestData testData = AsFoundTestData as JJG875_2005_TestData;
                        PressureGaugeInfo pressureGauge = AsFoundTestData.UUTInfo as PressureGaugeInfo;
                        testData.PressureData = new ObservableCollection<RoundTripDigitalPressureGaugeSetPointData>();
                        testData.Profile = viewModel.Profile;
                        testData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pressureGauge.Resolution);
                        testData.ReferenceDecimalDigits = (testData.UUTDecimalDigits + 1);
                        for (int nCycle = 0; nCycle < testData.Profile.Cycles; nCycle++)
                        {
                            for (int nIndex = 0; nIndex < testData.Profile.Points.Count; nIndex++)
                            {
                                RoundTripDigitalPressureGaugeSetPointData setPointData = new RoundTripDigitalPressureGaugeSetPointData();
                                setPointData.TestData = AsFoundTestData;
                                setPointData.CalibrationPoint = testData.Profile.Points[nIndex];
                                setPointData.AscRefValue = testData.Profile.Points[nIndex].SetPoint;
                                setPointData.DescRefValue = testData.Profile.Points[nIndex].SetPoint;
                                setPointData.SequenceNumber = nIndex + 1;
                                setPointData.CycleIndex = nCycle;
                                testData.PressureData.Add(setPointData);
                            }
                        }
                        if (testData.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
                        {
                            testData.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                            testData.MaxReadingError = double.NaN;
                        }

                        if (testData.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                        {
                            testData.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                            testData.MaxHysteresisError = double.NaN;
                        }

                        if (testData.TestItemOfStability != CalibrationRecordTestItemStatus.NotCalibration)
                        {
                            testData.TestItemOfStability = CalibrationRecordTestItemStatus.InCalibration;
                            testData.MaxStabilityValueError = double.NaN;
                        }

                        testData.GroupedTestDataList = new ListCollectionView(testData.PressureData);
                        testData.GroupedTestDataList.GroupDescriptions.Clear();
                        testData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));                        
                    }
                }
            }
            else
            {
                // Outside calibration mode, As Found is regenerated exactly as in calibration
                // mode, and the As Left set plays no part.
                if (result == true)
                {
                    JJG875_2005_TestData testData1 = AsFoundTestData as JJG875_2005_TestData;
                    PressureGaugeInfo pressureGauge = AsFoundTestData.UUTInfo as PressureGaugeInfo;
                    testData1.PressureData = new ObservableCollection<RoundTripDigitalPressureGaugeSetPointData>();
                    testData1.Profile = viewModel.Profile;
                    testData1.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pressureGauge.Resolution);
                    testData1.ReferenceDecimalDigits = (testData1.UUTDecimalDigits + 1);
                    for (int nCycle = 0; nCycle < testData1.Profile.Cycles; nCycle++)
                    {
                        for (int nIndex = 0; nIndex < testData1.Profile.Points.Count; nIndex++)
                        {
                            RoundTripDigitalPressureGaugeSetPointData setPointData = new RoundTripDigitalPressureGaugeSetPointData();
                            setPointData.TestData = AsFoundTestData;
                            setPointData.CalibrationPoint = testData1.Profile.Points[nIndex];
                            setPointData.AscRefValue = testData1.Profile.Points[nIndex].SetPoint;
                            setPointData.DescRefValue = testData1.Profile.Points[nIndex].SetPoint;
                            setPointData.SequenceNumber = nIndex + 1;
                            setPointData.CycleIndex = nCycle;
                            testData1.PressureData.Add(setPointData);
                        }
                    }
                    if (testData1.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        testData1.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                        testData1.MaxReadingError = double.NaN;
                    }

                    if (testData1.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        testData1.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                        testData1.MaxHysteresisError = double.NaN;
                    }

                    if (testData1.TestItemOfStability != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        testData1.TestItemOfStability = CalibrationRecordTestItemStatus.InCalibration;
                        testData1.MaxStabilityValueError = double.NaN;
                    }

                    testData1.GroupedTestDataList = new ListCollectionView(testData1.PressureData);
                    testData1.GroupedTestDataList.GroupDescriptions.Clear();
                    testData1.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));
                }
            }
        }

        /// <summary>
        /// 获取上次校准数据
        /// </summary>
        private void GetLastTimePressureData()
        {
            // The dialog receives the current gauge and profile. When it is accepted, the chosen
            // row is loaded as a full record, and the record's As Left data is preferred, with As
            // Found used only when As Left is missing. A record with neither changes nothing and
            // shows no message.
            GetLastTimePressureDataViewModel viewModel = new GetLastTimePressureDataViewModel(PressureGaugeInfo, Profile);
            bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_DataCenter_GetLastTimePressureData", viewModel);

            if (dialogResult == true)
            {
                CalibrationRecord calRecord = CalibrationDataDAO.CreateCalibrationRecord(CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(viewModel.CalibrationDataView));

                if (calRecord == null)
                    ACalMessageBox.ShowInfo("提示", "未发现有效数据！");

                else if (calRecord.AsLeftData != null)
                {
                    SetLastTimePressureData(calRecord.AsLeftData);// 没有AsLeft数据时改动上次数据时也要实现改动本次数据
                }
                else if (calRecord.AsFoundData != null)
                {
                    SetLastTimePressureData(calRecord.AsFoundData);
                }
            }
        }

        /// <summary>
        /// 设置上次校准数据
        /// </summary>
        /// <param name="testData"></param>
        private void SetLastTimePressureData(TestDataBase testData)
        {
            // Copies the earlier readings and errors into the LastTime fields of the current rows
            // by position only, so row i here receives row i there, whatever its set point. The
            // same earlier set feeds both As Found and As Left, and it must have at least as many
            // rows as each current set.
            if (AsFoundTestData != null)
            {
                JJG875_2005_TestData testDataFound = AsFoundTestData as JJG875_2005_TestData;
                JJG875_2005_TestData testDataLast = testData as JJG875_2005_TestData;

                for (int i = 0; i < testDataFound.PressureData.Count; i++)
                {
                    testDataFound.PressureData[i].AscReadingErrorLastTime = testDataLast.PressureData[i].AscReadingError;
                    testDataFound.PressureData[i].DescReadingErrorLastTime = testDataLast.PressureData[i].DescReadingError;
                    testDataFound.PressureData[i].AscUUTValueLastTime = testDataLast.PressureData[i].AscUUTValue;
                    testDataFound.PressureData[i].DescUUTValueLastTime = testDataLast.PressureData[i].DescUUTValue;
                }
            }

            if (AsLeftTestData != null)
            {
                JJG875_2005_TestData testDataLeft = AsLeftTestData as JJG875_2005_TestData;
                JJG875_2005_TestData testDataLast = testData as JJG875_2005_TestData;

                for (int i = 0; i < testDataLeft.PressureData.Count; i++)
                {
                    testDataLeft.PressureData[i].AscReadingErrorLastTime = testDataLast.PressureData[i].AscReadingError;
                    testDataLeft.PressureData[i].DescReadingErrorLastTime = testDataLast.PressureData[i].DescReadingError;
                    testDataLeft.PressureData[i].AscUUTValueLastTime = testDataLast.PressureData[i].AscUUTValue;
                    testDataLeft.PressureData[i].DescUUTValueLastTime = testDataLast.PressureData[i].DescUUTValue;
                }
            }
        }

        /// <summary>
        /// 初始化数据项
        /// </summary>
        public override void InitializationItem()
        {
            // In calibration mode, each working set is rebuilt by passing its backup's BuildData
            // bytes to LoadData and is then prepared by IntialData, while a missing backup clears
            // the set and its flag. As Left is prepared last, so PressureGaugeInfo, Profile and
            // the display flags reflect As Left when both sets exist.
            if(JJGCalibrationMode)
            {
                if (BackUpAsFoundTestData != null)
                {
                    IsHasAsFoundData = true;
                    byte[] asFoundData = BackUpAsFoundTestData.BuildData();
                    AsFoundTestData = TestDataBase.LoadData(asFoundData);
                    IntialData(AsFoundTestData);
                }
                else
                {
                    AsFoundTestData = null;
                    IsHasAsFoundData = false;
                }
                
                if (BackUpAsLeftTestData != null)
                {
                    IsHasAsLeftData = true;
                    byte[] asLeftData = BackUpAsLeftTestData.BuildData();
                    AsLeftTestData = TestDataBase.LoadData(asLeftData);
                    IntialData(AsLeftTestData);
                }
                else
                {
                    AsLeftTestData = null;
                    IsHasAsLeftData = false;
                }
            }
            else
            {
                // Outside calibration mode, only As Found is loaded, and the As Left set and both
                // IsHas flags are left as they were.
                if (BackUpAsFoundTestData != null)
                {
                    byte[] asFoundData = BackUpAsFoundTestData.BuildData();
                    AsFoundTestData = TestDataBase.LoadData(asFoundData);
                    IntialData(AsFoundTestData);
                }
            }
        }
        /// <summary>
        /// Prepares a freshly loaded set for editing. It publishes the set's gauge and looks up the
        /// gauge's previous calibration record, preferring its As Left data. It then sets the
        /// display flags from the item statuses and recomputes tolerances. When the set has no rows
        /// yet, it builds a profile and one row per set point, and it finally rebuilds the grouped
        /// view.
        /// </summary>
        private void IntialData(TestDataBase testData)
        {
            PressureGaugeInfo pressureData = testData.UUTInfo as PressureGaugeInfo;
            PressureGaugeInfo = pressureData;

            #region 获取上一次的校准数据
            JJG875_2005_TestData testData1 = testData as JJG875_2005_TestData;
            CalibrationRecord calRecord = CalibrationDataDAO.GetLastTimeCalibrationRecordByUUT(pressureData);
            JJG875_2005_TestData testDataLast = null;
            if (calRecord != null)
            {
                if (calRecord.AsLeftData != null)
                    testDataLast = calRecord.AsLeftData as JJG875_2005_TestData;
                else if (calRecord.AsFoundData != null)
                    testDataLast = calRecord.AsFoundData as JJG875_2005_TestData;
            }
            #endregion

            // Each flag is false only for status NotCalibration, so any other status, including
            // InCalibration, shows the item.
            if (testData1.TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration)
                IsShowReadingError = false;
            else
                IsShowReadingError = true;

            if (testData1.TestItemOfHysteresisError == CalibrationRecordTestItemStatus.NotCalibration)
                IsShowHysteresisError = false;
            else
                IsShowHysteresisError = true;

            if (testData1.TestItemOfStability == CalibrationRecordTestItemStatus.NotCalibration)
                IsShowStabilityError = false;
            else
                IsShowStabilityError = true;
            
            testData1.CalculateToleranceOfPressureData();

            // A set that already has rows is kept as loaded; only a null or empty PressureData
            // triggers default generation and marks the item as new.
            if (testData1.PressureData != null && testData1.PressureData.Count > 0)
            {
                IsNew = false;
            }
            else
            {
                IsNew = true;

                // With no stored profile, a symmetric one is built over the gauge's range with 3
                // negative points; with a stored profile, only its range is refreshed from the
                // gauge. Either way, AutoDivideSetPoints regenerates the point list for the JJG
                // standard type.
                if (testData1.Profile == null)
                {
                    testData1.Profile = new PressureCalibrationProfile();
                    PressureCalibrationProfile profile = testData1.Profile as PressureCalibrationProfile;
                    profile.Range = pressureData.Range;
                    profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                    // Here an accuracy of 0.05 %FS or better uses the 0.05 setting, the same as
                    // the other creation paths.
                    if (pressureData.Accuracy.FSPercent <= 0.05)
                        profile.SetPointNumber = GlobalParam.Instance.DigitalPressureGauge.ZeroPointZeroFiveAccuracySetPointNumber;
                    else
                        profile.SetPointNumber = GlobalParam.Instance.DigitalPressureGauge.ZeroPointOneAccuracySetPointNumber;
                    profile.NegativeSetPointNumber = 3;
                    profile.Points = profile.AutoDivideSetPoints(new UUTConfiguration() { StandardType = IndustryStandardType.JJG });
                }
                else
                {
                    PressureCalibrationProfile profile = testData1.Profile as PressureCalibrationProfile;
                    profile.Range = pressureData.Range;
                    profile.Points = profile.AutoDivideSetPoints(new UUTConfiguration() { StandardType = IndustryStandardType.JJG });
                }

                // Default rows are built in a single pass without a cycle loop, so CycleIndex is
                // never assigned, and DataDigits comes from the gauge resolution alone. Example: 6
                // points give 6 rows numbered 1 to 6.
                testData1.PressureData = new ObservableCollection<RoundTripDigitalPressureGaugeSetPointData>();
                for (int nIndex = 0; nIndex < testData1.Profile.Points.Count; nIndex++)
                {
                    RoundTripDigitalPressureGaugeSetPointData setPointData = new RoundTripDigitalPressureGaugeSetPointData();
                    setPointData.TestData = testData;
                    setPointData.CalibrationPoint = testData1.Profile.Points[nIndex];
                    setPointData.AscRefValue = testData1.Profile.Points[nIndex].SetPoint;
                    setPointData.DescRefValue = testData1.Profile.Points[nIndex].SetPoint;
                    setPointData.SequenceNumber = nIndex + 1;
                    setPointData.DataDigits = DecimalDigitsRound.GetDataDigits(pressureData.Resolution);
                    testData1.PressureData.Add(setPointData);
                }
            }

            // Profile is read from the set after any default has been built, so the property
            // matches the profile the rows came from. The grouped view is rebuilt here for loaded
            // and generated rows alike.
            Profile = testData.Profile;

            testData1.GroupedTestDataList = new ListCollectionView(testData1.PressureData);
            testData1.GroupedTestDataList.GroupDescriptions.Clear();
            testData1.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));
        }

        /// <summary>
        /// 判断校准点集合是否相同
        /// </summary>
        /// <param name="calPointList1"></param>
        /// <param name="calPointList2"></param>
        /// <returns></returns>
        public bool IsSetPointEqual(ObservableCollection<CalibrationPointInfo> calPointList1, ObservableCollection<CalibrationPointInfo> calPointList2)
        {
            // Compares set points position by position with !=, so reordered lists count as
            // different. Null on either side or a count mismatch gives false, and two empty lists
            // give true. Example: {0, 50, 100} against {0, 50, 100.5} returns false at index 2.
            if (calPointList1 == null || calPointList2 == null || calPointList1.Count != calPointList2.Count)
                return false;
            else
            {
                for (int i = 0; i < calPointList1.Count; i++)
                {
                    if (calPointList1[i].SetPoint != calPointList2[i].SetPoint)
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// 新建As Found Data
        /// </summary>
        private void NewAsFoundTestData()
        {
            // The new As Found set is built from As Left's UUTInfo and Profile plus the global
            // accuracy setting, so As Left must exist. DataType is then set to AsFound explicitly.
            AsFoundTestData = new JJG875_2005_TestData(AsLeftTestData.UUTInfo, AsLeftTestData.Profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);//默认取0.02，增加uutinfo参数
            AsFoundTestData.DataType = TestDataType.AsFound;

            PressureGaugeInfo pressureData = AsFoundTestData.UUTInfo as PressureGaugeInfo;
            JJG875_2005_TestData testData = AsFoundTestData as JJG875_2005_TestData;
            testData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pressureData.Resolution);
            testData.ReferenceDecimalDigits = (testData.UUTDecimalDigits + 1);

            #region 新建数据
            testData.CalculateToleranceOfPressureData();
            // The profile taken over from As Left is kept but re-ranged and re-divided from the
            // gauge. A missing profile gets the same defaults as in IntialData.
            if (testData.Profile == null)
            {
                testData.Profile = new PressureCalibrationProfile();
                PressureCalibrationProfile profile = testData.Profile as PressureCalibrationProfile;
                profile.Range = pressureData.Range;
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                if (pressureData.Accuracy.FSPercent <= 0.05)
                    profile.SetPointNumber = GlobalParam.Instance.DigitalPressureGauge.ZeroPointZeroFiveAccuracySetPointNumber;
                else
                    profile.SetPointNumber = GlobalParam.Instance.DigitalPressureGauge.ZeroPointOneAccuracySetPointNumber;
                profile.NegativeSetPointNumber = 3;
                profile.Points = profile.AutoDivideSetPoints(new UUTConfiguration() { StandardType = IndustryStandardType.JJG });
            }
            else
            {
                PressureCalibrationProfile profile = testData.Profile as PressureCalibrationProfile;
                profile.Range = pressureData.Range;
                profile.Points = profile.AutoDivideSetPoints(new UUTConfiguration() { StandardType = IndustryStandardType.JJG });

            }

            // Here rows repeat for every cycle, and DataDigits is derived from Resolution ×
            // FSPercent × 0.01 instead of the resolution alone. Example: resolution 0.01 and 0.05
            // %FS give 0.000005, and GetDataDigits of that becomes each row's DataDigits.
            testData.PressureData = new ObservableCollection<RoundTripDigitalPressureGaugeSetPointData>();
            for (int nCycle = 0; nCycle < testData.Profile.Cycles; nCycle++)
            {
                for (int nIndex = 0; nIndex < testData.Profile.Points.Count; nIndex++)
                {
                    RoundTripDigitalPressureGaugeSetPointData setPointData = new RoundTripDigitalPressureGaugeSetPointData();
                    setPointData.TestData = AsFoundTestData;
                    setPointData.CalibrationPoint = testData.Profile.Points[nIndex];
                    setPointData.AscRefValue = testData.Profile.Points[nIndex].SetPoint;
                    setPointData.DescRefValue = testData.Profile.Points[nIndex].SetPoint;
                    setPointData.SequenceNumber = nIndex + 1;
                    setPointData.DataDigits = DecimalDigitsRound.GetDataDigits(pressureData.Resolution * pressureData.Accuracy.FSPercent * 0.01);
                    setPointData.CycleIndex = nCycle;
                    testData.PressureData.Add(setPointData);
                }
            }
            #endregion
            IsHasAsFoundData = true;
            // The grouped view wraps the new row collection and, as elsewhere in this class,
            // groups it by CycleNumber.
            testData.GroupedTestDataList = new ListCollectionView(testData.PressureData);
            testData.GroupedTestDataList.GroupDescriptions.Clear();
            testData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));
        }

        /// <summary>
        /// 删除As Found Data
        /// </summary>
        private void DeleteAsFoundTestData()
        {
            // Deleting requires a Yes to the confirmation and is refused while As Left is missing,
            // so one set always remains. Only the working set is cleared here; in calibration
            // mode, Save then drops the matching backup.
            bool bRet = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURETODELETEDATA")) == MessageBoxResult.Yes;

            if (bRet)
            {
                if (AsLeftTestData == null)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ATLEASTONEDATAISNEEDED"));
                }
                else
                {
                    AsFoundTestData = null;
                    IsHasAsFoundData = false;
                }  
            }            
        }

        /// <summary>
        /// 复制As Left到As Found
        /// </summary>
        private void CopyAsLeftToAsFoundTestData()
        {
            if (AsLeftTestData != null)
            {
                // As Found becomes whatever LoadData returns for As Left's bytes, and DataType is
                // not reset, unlike in NewAsFoundTestData. A null result returns before the
                // grouped view is built, and a missing As Left shows a message and changes
                // nothing.
                byte[] asLeftData = AsLeftTestData.BuildData();
                AsFoundTestData = TestDataBase.LoadData(asLeftData);
                IsHasAsFoundData = true;

                if (AsFoundTestData == null)
                    return;

                JJG875_2005_TestData testData = AsFoundTestData as JJG875_2005_TestData;

                testData.GroupedTestDataList = new ListCollectionView(testData.PressureData);
                testData.GroupedTestDataList.GroupDescriptions.Clear();
                testData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));
            }
            else
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATAISNULLFIALEDTOCOPY"));
            }
        }

        /// <summary>
        /// 新建As Left Data
        /// </summary>
        private void NewAsLeftTestData()
        {
            // Mirrors NewAsFoundTestData with the roles swapped: the new As Left set takes As
            // Found's UUTInfo and Profile, so As Found must exist. Rows repeat per cycle with the
            // same Resolution × FSPercent × 0.01 digit rule.
            AsLeftTestData = new JJG875_2005_TestData(AsFoundTestData.UUTInfo, AsFoundTestData.Profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);//默认取0.02，增加uutinfo参数
            AsLeftTestData.DataType = TestDataType.AsLeft;

            PressureGaugeInfo pressureData = AsLeftTestData.UUTInfo as PressureGaugeInfo;
            JJG875_2005_TestData testData = AsLeftTestData as JJG875_2005_TestData;
            testData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pressureData.Resolution);
            testData.ReferenceDecimalDigits = (testData.UUTDecimalDigits + 1);

            #region 新建数据
            testData.CalculateToleranceOfPressureData();
            if (testData.Profile == null)
            {
                testData.Profile = new PressureCalibrationProfile();
                PressureCalibrationProfile profile = testData.Profile as PressureCalibrationProfile;
                profile.Range = pressureData.Range;
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                if (pressureData.Accuracy.FSPercent <= 0.05)
                    profile.SetPointNumber = GlobalParam.Instance.DigitalPressureGauge.ZeroPointZeroFiveAccuracySetPointNumber;
                else
                    profile.SetPointNumber = GlobalParam.Instance.DigitalPressureGauge.ZeroPointOneAccuracySetPointNumber;
                profile.NegativeSetPointNumber = 3;
                profile.Points = profile.AutoDivideSetPoints(new UUTConfiguration() { StandardType = IndustryStandardType.JJG });
            }
            else
            {
                PressureCalibrationProfile profile = testData.Profile as PressureCalibrationProfile;
                profile.Range = pressureData.Range;
                profile.Points = profile.AutoDivideSetPoints(new UUTConfiguration() { StandardType = IndustryStandardType.JJG });
            }

            testData.PressureData = new ObservableCollection<RoundTripDigitalPressureGaugeSetPointData>();
            for (int nCycle = 0; nCycle < testData.Profile.Cycles; nCycle++)
            {
                for (int nIndex = 0; nIndex < testData.Profile.Points.Count; nIndex++)
                {
                    RoundTripDigitalPressureGaugeSetPointData setPointData = new RoundTripDigitalPressureGaugeSetPointData();
                    setPointData.TestData = AsLeftTestData;
                    setPointData.CalibrationPoint = testData.Profile.Points[nIndex];
                    setPointData.AscRefValue = testData.Profile.Points[nIndex].SetPoint;
                    setPointData.DescRefValue = testData.Profile.Points[nIndex].SetPoint;
                    setPointData.SequenceNumber = nIndex + 1;
                    setPointData.DataDigits = DecimalDigitsRound.GetDataDigits(pressureData.Resolution * pressureData.Accuracy.FSPercent * 0.01);
                    setPointData.CycleIndex = nCycle;
                    testData.PressureData.Add(setPointData);
                }
            }
            #endregion
            IsHasAsLeftData = true;
            testData.GroupedTestDataList = new ListCollectionView(testData.PressureData);
            testData.GroupedTestDataList.GroupDescriptions.Clear();
            testData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));
        }

        /// <summary>
        /// 删除As Left Data
        /// </summary>
        private void DeleteAsLeftTestData()
        {
            // Uses the same confirmation and the same keep-one-set rule as deleting As Found, with
            // the roles swapped.
            bool bRet = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURETODELETEDATA")) == MessageBoxResult.Yes;

            if (bRet)
            {
                if (AsFoundTestData == null)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ATLEASTONEDATAISNEEDED"));
                }
                else
                {
                    AsLeftTestData = null;
                    IsHasAsLeftData = false;
                }    
            }            
        }

        /// <summary>
        /// 复制As Found到As Left
        /// </summary>
        private void CopyAsFoundToAsLeftTestData()
        {
            if (AsFoundTestData != null)
            {
                // As in the opposite copy, As Left is replaced by whatever LoadData returns for As
                // Found's bytes and gets its own grouped view. A missing As Found shows a message
                // and changes nothing.
                byte[] asFoundData = AsFoundTestData.BuildData();
                AsLeftTestData = TestDataBase.LoadData(asFoundData);
                IsHasAsLeftData = true;

                if (AsLeftTestData == null)
                    return;

                JJG875_2005_TestData testData = AsLeftTestData as JJG875_2005_TestData;

                testData.GroupedTestDataList = new ListCollectionView(testData.PressureData);
                testData.GroupedTestDataList.GroupDescriptions.Clear();
                testData.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));
            }
            else
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATAISNULLFIALEDTOCOPY"));
            }
        }

    }
}
