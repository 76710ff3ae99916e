/*
 * Presents one or more calibration records of a transformer winding thermometer for editing and
 * keeps their test data in step with the grids. InitializeSetPointDatas builds six
 * TemperatureTestDataViewModel instances (as-found and as-left pairs for indicator, alarm switch
 * and thermal simulation) from CalibrationRecords. SynchronousTestData and
 * InitializeTestDataByTestDataStatus then read those view models' SetPointDatas and push their
 * summary rows into each record's JBT8450_2016_TestData, so InitializeSetPointDatas must run
 * first. State shared between these methods is CalibrationRecords, CalRecord and the six view
 * models. The class is exported under a fixed contract name with a NonShared creation policy, so
 * each import gets its own instance.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;

#region Custom

#region CalibrationData
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;

#endregion

#endregion

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    /// <summary>
    ///<para>检定规程: JB/T 8450-2016 温度仪表检定规程</para>
    ///<para>适用范围: 变压器绕组温度计</para>
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel( "Cal2DataProgram_JBT8450_2016_TransformerWindingThermometerDataProgramViewModel" )]
    public class JBT8450_2016_TransformerWindingThermometerDataProgramViewModel : TemperatureDataProgramViewModelBase
    {
        #region 属性

        #region 关联校验

        /// <summary>
        /// Backing fields for the two check flags; InitializeSetPointDatas recomputes both from the
        /// loaded records, and the setters go through SetPropertyValue so a bound view is notified
        /// of changes.
        /// </summary>
        private bool _IsCheckedTeletransmissionSignal;
        private bool _IsCheckedTimeConstant;

        /// <summary>
        /// 是否检定温度信号远传
        /// </summary>
        public bool IsCheckedTeletransmissionSignal
        {
            get { return _IsCheckedTeletransmissionSignal; }
            set { this.SetPropertyValue( ref _IsCheckedTeletransmissionSignal, value, "IsCheckedTeletransmissionSignal" ); }
        }

        /// <summary>
        /// 是否检定热惯性时间常数
        /// </summary>
        public bool IsCheckedTimeConstant
        {
            get { return _IsCheckedTimeConstant; }
            set { this.SetPropertyValue( ref _IsCheckedTimeConstant, value, "IsCheckedTimeConstant" ); }
        } 

        #endregion

        #region 视图信息

        /// <summary>
        /// Holds the view name; View has no setter, so the value assigned in the constructor is the
        /// only one it ever returns.
        /// </summary>
        private string _View = String.Empty;
        public override string View
        {
            get
            {
                return _View;
            }
        }

        /// <summary>
        /// The `is` and `as` casts in this class all assume record data of this same type; data of
        /// another type is skipped or yields null in those casts.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get
            {
                return typeof( JBT8450_2016_TestData );
            }
        }
        #endregion

        #region 校验数据

        private TemperatureTestDataViewModel _AsFoundSwitchTestDataViewModel;
        public TemperatureTestDataViewModel AsFoundSwitchTestDataViewModel
        {
            get { return _AsFoundSwitchTestDataViewModel; }
            set { this.SetPropertyValue( ref _AsFoundSwitchTestDataViewModel, value, "AsFoundSwitchTestDataViewModel" ); }
        }

        private TemperatureTestDataViewModel _AsLeftSwitchTestDataViewModel;
        public TemperatureTestDataViewModel AsLeftSwitchTestDataViewModel
        {
            get { return _AsLeftSwitchTestDataViewModel; }
            set { this.SetPropertyValue( ref _AsLeftSwitchTestDataViewModel, value, "AsLeftSwitchTestDataViewModel" ); }
        }

        private TemperatureTestDataViewModel _AsFoundThermalSimulationTestDataViewModel;
        public TemperatureTestDataViewModel AsFoundThermalSimulationTestDataViewModel
        {
            get { return _AsFoundThermalSimulationTestDataViewModel; }
            set { this.SetPropertyValue( ref _AsFoundThermalSimulationTestDataViewModel, value, "AsFoundThermalSimulationTestDataViewModel" ); }
        }
        
        private TemperatureTestDataViewModel _AsLeftThermalSimulationTestDataViewModel;
        public TemperatureTestDataViewModel AsLeftThermalSimulationTestDataViewModel
        {
            get { return _AsLeftThermalSimulationTestDataViewModel; }
            set { this.SetPropertyValue( ref _AsLeftThermalSimulationTestDataViewModel, value, "AsLeftThermalSimulationTestDataViewModel" ); }
        }

        /// <summary>
        /// A new list is built on every read, always with six entries in as-found/as-left pairs
        /// (indicator, switch, thermal simulation); entries are null until InitializeSetPointDatas
        /// has assigned them.
        /// </summary>
        public override List<TemperatureTestDataViewModel> TestDataViewModelList
        {
            get
            {
                return new List<TemperatureTestDataViewModel>()
                {
                    this.AsFoundTestDataViewModel,
                    this.AsLeftTestDataViewModel,
                    this.AsFoundSwitchTestDataViewModel,
                    this.AsLeftSwitchTestDataViewModel,
                    this.AsFoundThermalSimulationTestDataViewModel,
                    this.AsLeftThermalSimulationTestDataViewModel
                };
            }
        }

        #endregion 

        #endregion

        #region 构造函数
        /// <summary>
        /// The view name is fixed here because the View property is read-only.
        /// </summary>
        public JBT8450_2016_TransformerWindingThermometerDataProgramViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_JBT8450_2016_TransformerWindingThermometerDataProgramView";
        }
        #endregion

        #region 方法     

        #region 基类重写

        /// <summary>
        /// 初始化校验记录 Begin
        /// </summary>
        /// <param name="record"></param>
        public override void InitializeCalibrationRecord( CalibrationRecord record )
        {
            // The base runs first and the title is set afterwards, so this localized new-record
            // string is the title left in place.
            base.InitializeCalibrationRecord( record );
            this.Title = LanguageHelper.Instance.GetString( "LANG_MODULE_DATACENTER_NEW_TRANSFORMERWINDINGTHERMOMETER" );
        }

        /// <summary>
        /// 初始化校验记录 Begin
        /// </summary>
        /// <param name="records"></param>
        public override void CreateByCalibrationRecord( ObservableCollection<CalibrationRecord> records )
        {
            // Same order as for a new record, but with the edit title, since this path loads
            // existing records.
            base.CreateByCalibrationRecord( records );
            this.Title = LanguageHelper.Instance.GetString( "LANG_MODULE_DATACENTER_EDIT_TRANSFORMERWINDINGTHERMOMETER" );
        }

        /// <summary>
        /// 初始化检定数据设定点对象 Begin
        /// </summary>
        protected override void InitializeSetPointDatas()
        {
            // With no records nothing is built, and the six view models and the two flags keep
            // whatever values they had.
            if( this.CalibrationRecords == null || this.CalibrationRecords.Count == 0 )
                return;

            // True when at least one record has the time constant item in any status other than
            // NotCalibration; for example three records with only the second one tested still give
            // true. Each record's TestData is expected to be JBT8450_2016_TestData with a thermal
            // simulation item of the cast type.
            this.IsCheckedTimeConstant = this.CalibrationRecords.Any( t => ( (TemperatureThermalSimulationTestDataItemBase)( t.TestData as JBT8450_2016_TestData ).TestItemOfThermalSimulation ).TestItemOfTimeConstant.TestItemStatus != Cal2.MetrologyBase.CalibrationRecordTestItemStatus.NotCalibration );

            // Same any-record rule for remote signal transmission, read from the IsCheck flag of
            // each record's TestData.
            this.IsCheckedTeletransmissionSignal = this.CalibrationRecords.Any( t => ( t.TestData as JBT8450_2016_TestData ).TestItemOfTeletransmissionSignal.IsCheck );

            #region 示值

            // The selectors use `as` with `?.`, so a record whose as-found data is null or of
            // another type contributes null rather than an item.
            this.AsFoundTestDataViewModel = new TemperatureTestDataViewModel();
            this.AsFoundTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>( this.CalibrationRecords, t => ( t.AsFoundData as JBT8450_2016_TestData )?.TestItemOfIndicator );

            this.AsLeftTestDataViewModel = new TemperatureTestDataViewModel();
            this.AsLeftTestDataViewModel.Initialize<TemperatureDUTSetPointDataFinalResultBase>( this.CalibrationRecords, t => ( t.AsLeftData as JBT8450_2016_TestData )?.TestItemOfIndicator );
            #endregion

            #region 报警开关

            // Switch set points use TemperatureSwitchSetPointDataBase as the row type, unlike the
            // indicator rows above.
            this.AsFoundSwitchTestDataViewModel = new TemperatureTestDataViewModel();
            this.AsFoundSwitchTestDataViewModel.Initialize<TemperatureSwitchSetPointDataBase>( this.CalibrationRecords, t => ( t.AsFoundData as JBT8450_2016_TestData )?.TestItemOfSwitch );

            this.AsLeftSwitchTestDataViewModel = new TemperatureTestDataViewModel();
            this.AsLeftSwitchTestDataViewModel.Initialize<TemperatureSwitchSetPointDataBase>( this.CalibrationRecords, t => ( t.AsLeftData as JBT8450_2016_TestData )?.TestItemOfSwitch );
            #endregion

            #region 热模拟试验

            // Thermal simulation rows use TemperatureThermalSimulationSetPointDataBase; the same
            // records and as-found/as-left split apply.
            this.AsFoundThermalSimulationTestDataViewModel = new TemperatureTestDataViewModel();
            this.AsFoundThermalSimulationTestDataViewModel.Initialize<TemperatureThermalSimulationSetPointDataBase>( this.CalibrationRecords, t => ( t.AsFoundData as JBT8450_2016_TestData )?.TestItemOfThermalSimulation );

            this.AsLeftThermalSimulationTestDataViewModel = new TemperatureTestDataViewModel();
            this.AsLeftThermalSimulationTestDataViewModel.Initialize<TemperatureThermalSimulationSetPointDataBase>( this.CalibrationRecords, t => ( t.AsLeftData as JBT8450_2016_TestData )?.TestItemOfThermalSimulation );

            #endregion

        }

        protected override void SynchronousTestData()
        {
            // Syncing needs a current record and at least two records; with a single record the
            // method returns before the base call as well.
            if( this.CalRecord == null || this.CalibrationRecords == null || this.CalibrationRecords.Count < 2 )
                return;

            base.SynchronousTestData();

            // Every record receives the same set-point rows from the shared grids, so all records
            // end up with identical common set-point data per item.
            foreach( var r in this.CalibrationRecords )
            {
                #region 将UI集合中的示值、报警开关、热模拟数据同步到各台表的数据

                if( r.TestData is JBT8450_2016_TestData td )
                {
                    if( r.AsFoundData is JBT8450_2016_TestData afd )
                    {
                        // Takes each grid row's SetPointSummaryInfo and imports a fresh
                        // ObservableCollection of them into this record's as-found indicator item.
                        var data = this.AsFoundTestDataViewModel.SetPointDatas.Select( t => t.SetPointSummaryInfo );
                        if( data != null )
                            afd.TestItemOfIndicator.ImportCommonData( new ObservableCollection<SetPointDataBase>( data ) );

                        data = this.AsFoundSwitchTestDataViewModel.SetPointDatas.Select( t => t.SetPointSummaryInfo );
                        if( data != null )
                            afd.TestItemOfSwitch.ImportCommonData( new ObservableCollection<SetPointDataBase>( data ) );

                        data = this.AsFoundThermalSimulationTestDataViewModel.SetPointDatas.Select( t => t.SetPointSummaryInfo );
                        if( data != null )
                            afd.TestItemOfThermalSimulation.ImportCommonData( new ObservableCollection<SetPointDataBase>( data ) );

                        // 同一台表的外观检查和绝缘电阻要同步
                        afd.TestItemOfAppearanceCheck = td.TestItemOfAppearanceCheck;
                        afd.TestItemOfInsulationResistance = td.TestItemOfInsulationResistance;

                        // After the appearance check and insulation resistance objects are
                        // assigned from TestData, the as-found data also takes the record's
                        // current device info, so it matches the record.
                        r.AsFoundData.UUTInfo = r.UUTInfo;
                    }

                    if( r.AsLeftData is JBT8450_2016_TestData ald )
                    {
                        // The as-left side repeats the as-found steps using the three as-left
                        // grids.
                        var data = this.AsLeftTestDataViewModel.SetPointDatas.Select( t => t.SetPointSummaryInfo );
                        if( data != null )
                            ald.TestItemOfIndicator.ImportCommonData( new ObservableCollection<SetPointDataBase>( data ) );

                        data = this.AsLeftSwitchTestDataViewModel.SetPointDatas.Select( t => t.SetPointSummaryInfo );
                        if( data != null )
                            ald.TestItemOfSwitch.ImportCommonData( new ObservableCollection<SetPointDataBase>( data ) );

                        data = this.AsLeftThermalSimulationTestDataViewModel.SetPointDatas.Select( t => t.SetPointSummaryInfo );
                        if( data != null )
                            ald.TestItemOfThermalSimulation.ImportCommonData( new ObservableCollection<SetPointDataBase>( data ) );

                        // 同一台表的外观检查和绝缘电阻要同步
                        ald.TestItemOfAppearanceCheck = td.TestItemOfAppearanceCheck;
                        ald.TestItemOfInsulationResistance = td.TestItemOfInsulationResistance;

                        // Keeps the as-left data's device info equal to the record's, as on the
                        // as-found side.
                        r.AsLeftData.UUTInfo = r.UUTInfo;
                    }
                }

                #endregion

            }
        }
        /// <summary>
        /// Entries of testDataStatus are paired with CalibrationRecords by index, so entry i
        /// controls record i; a null status list changes nothing.
        /// </summary>
        protected override void InitializeTestDataByTestDataStatus( ObservableCollection<TestDataStatus> testDataStatus )
        {
            if( testDataStatus == null )
                return;

            for( int i = 0; i < testDataStatus.Count; i++ )
            {
                if( this.CalibrationRecords[i] != null )
                {
                    if( testDataStatus[i].IsAsFoundTestData )   // 校验数据勾选了数据
                    {
                        // Existing data is left as it is; only a missing as-found set is created,
                        // so values already entered survive re-checking.
                        if( this.CalibrationRecords[i].AsFoundData == null ) // 数据没有没初始化才初始化
                        {
                            this.CalibrationRecords[i].AsFoundData = this.GetNewTestData( this.CalibrationRecords[i].UUTInfo );

                            #region 重新赋值数据
                            // Only the indicator item of newly created data is filled from the
                            // shared grid here; the switch and thermal simulation items are not
                            // filled in this method.
                            var data = this.AsFoundTestDataViewModel.SetPointDatas.Select( t => t.SetPointSummaryInfo );
                            if( data != null )
                                ( this.CalibrationRecords[i].AsFoundData as JBT8450_2016_TestData ).TestItemOfIndicator.ImportCommonData( new ObservableCollection<SetPointDataBase>( data ) );
                            #endregion

                        }
                    }
                    else
                    {
                        // Unchecking discards the as-found data; checking it again later creates
                        // new data through GetNewTestData, so earlier as-found values do not
                        // return.
                        this.CalibrationRecords[i].AsFoundData = null;
                    }


                    if( testDataStatus[i].IsAsLeftTestData )   // 校准数据勾选了数据
                    {
                        if( this.CalibrationRecords[i].AsLeftData == null ) // 数据没有没初始化才初始化
                        {
                            // Same create-only-when-missing rule for the as-left data, using the
                            // record's device info.
                            this.CalibrationRecords[i].AsLeftData = this.GetNewTestData( this.CalibrationRecords[i].UUTInfo );

                            #region 重新赋值数据
                            var data = this.AsLeftTestDataViewModel.SetPointDatas.Select( t => t.SetPointSummaryInfo );
                            if( data != null )
                                ( this.CalibrationRecords[i].AsLeftData as JBT8450_2016_TestData ).TestItemOfIndicator.ImportCommonData( new ObservableCollection<SetPointDataBase>( data ) );
                            #endregion

                        }
                    }
                    else
                    {
                        // Unchecking as-left discards that data in the same way.
                        this.CalibrationRecords[i].AsLeftData = null;
                    }
                }
            }
        }

        public override bool ValidBaseInfo( ref String errorMessage )
        {
            Boolean flag = true;
            // The base result becomes the starting value, and a failed device check below can only
            // turn it to false, never back to true.
            flag = base.ValidBaseInfo( ref errorMessage );

            //被检表信息
            var uutInfo = this.CalRecord.UUTInfo as TransformerWindingThermometerInfo;
            if( uutInfo == null )
            {
                // The message is appended with a CRLF, so it follows any messages the base already
                // wrote into errorMessage.
                errorMessage += LanguageHelper.Instance.GetString( "LANG_UUT_GAUGE" ) + LanguageHelper.Instance.GetString( "LANG_VALIDRULE_NOTEMPTY" ) + "\r\n";
                flag = false;
            }

            return flag;
        }
        #endregion

        #region 误差曲线与Grid表头误差点数据联动
        public override void RefreshErrorLineData()
        {
            // UUTIndex is one-based: UUTIndex 1 selects the first record.
            CalibrationRecord calRecord = this.CalibrationRecords[this.UUTIndex - 1];
            if( calRecord == null ) return;

            // The global label setting is copied again on every refresh, so a change to it shows
            // up on the next refresh.
            this.IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
            // A record whose device info is not TransformerWindingThermometerInfo passes null to
            // the range and accuracy helpers below.
            var uutInfo = calRecord.UUTInfo as TransformerWindingThermometerInfo;
            //根据量程 确定横坐标 量程上限的10%、20%、30%、40%、50%、60%、70%、80%、90%、100%分度值。 
            this.SetHorizontalByTemperatureGaugeRange( uutInfo );

            //根据准确度等级设置 误差纵坐标范围
            this.SetTemperatureVerticalRangeByAccuracy( uutInfo, calRecord.TestData );

            //获取误差曲线参数
            this.GetTemperatureErrorChartParameter( calRecord );
        }
        #endregion
        #endregion
    }
}
