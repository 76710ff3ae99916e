/*
 * Holds one task read from a calibrator, for display and selection in the import assistant. The
 * raw task sits in TaskData. PressureTypeBinding, IsTappedString and XmittransferFuncionString are
 * worked out from it on every read, while the other display strings and data lists are filled in
 * from outside. Setting IsSelected raises TaskSelectedChanged so a listener can react to selection
 * changes.
 */
using System;
using System.Text;
using System.Windows.Data;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.CalibrationPoint;

using Selbera.Comm.Data.APC;
using Selbera.Comm.Data.APC.ChildData;
using Selbera.Comm.Data;


namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.TaskImportAssistant
{
    public class ScanedTask:SimpleViewModel
    {
        #region delegate
        /// <summary>
        /// The delegate takes no arguments, so a listener has to find out for itself which task
        /// changed.
        /// </summary>
        public delegate void SelectionChanged();
        #endregion

        #region event
        public event SelectionChanged TaskSelectedChanged;
        #endregion

        #region field        

	    /// <summary>
	    /// 扫描获得的单个任务数据
	    /// </summary>
        private Task _TaskData = new Task();
        /// <summary>
        /// Task here is the device task type from the imported namespaces, not
        /// System.Threading.Tasks.Task. It starts as a new empty instance rather than null.
        /// </summary>
        public Task TaskData
        {
            get { return _TaskData; }
            set
            {
                SetPropertyValue(ref _TaskData, value, "TaskData");
            }
        }

        /// <summary>
        /// Only a cache for the getter below, which overwrites it on every read.
        /// </summary>
        private PressureSensorType _PressureTypeBinding;
	    /// <summary>
	    /// 与校验屏幕绑定的校验压力类型
	    /// </summary>
        public PressureSensorType PressureTypeBinding
        {
            get
            {
                // Absolute gives PressureSensorType.Parse(20), Gauge gives 10 and Differential
                // gives 30. Any other value gives Unknow. Replacing TaskData raises a notification
                // only for TaskData, not for this property.
                switch (TaskData.PressureType)
                {
                    case Selbera.Comm.Common.Data.DataEnumeration.PressureTypes.Gauge:
                        _PressureTypeBinding = PressureSensorType.Parse(10);
                        break;
                    case Selbera.Comm.Common.Data.DataEnumeration.PressureTypes.Absolute:
                        _PressureTypeBinding = PressureSensorType.Parse(20);
                        break;
                    case Selbera.Comm.Common.Data.DataEnumeration.PressureTypes.Differential:
                        _PressureTypeBinding = PressureSensorType.Parse(30);
                        break;
                    default:
                        _PressureTypeBinding = PressureSensorType.Unknow;
                        break;
                }
                return _PressureTypeBinding;
            }
        }

        /// <summary>
        /// Unlike the pressure type, this is not derived from TaskData and holds whatever was last
        /// assigned.
        /// </summary>
        private CalibrationPointDivisionMethod _ProcessModeBinding;
	    /// <summary>
	    /// 与校验点绑定的校验方法
	    /// </summary>
        public CalibrationPointDivisionMethod ProcessModeBinding
        {
            get { return _ProcessModeBinding; }
            set
            {
                SetPropertyValue(ref _ProcessModeBinding, value, "ProcessModeBinding");
            }
        }

        private float _TemperatureBingding;
	    /// <summary>
	    /// 与校验屏幕绑定的校验环境温度
	    /// </summary>
        public float TemperatureBingding
        {
            get { return _TemperatureBingding; }
            set
            {
                SetPropertyValue(ref _TemperatureBingding, value, "TemperatureBingding");
            }
        }

        private float _HumididtyBinding;
	    /// <summary>
	    /// 与校验屏幕绑定的校验环境湿度
	    /// </summary>
        public float HumididtyBinding
        {
            get { return _HumididtyBinding; }
            set
            {
                SetPropertyValue(ref _HumididtyBinding, value, "HumididtyBinding");
            }
        }

        /// <summary>
        /// CalDate and CalDateBinding are set separately, and nothing here keeps the string
        /// matching the date.
        /// </summary>
        private DateTime _CalDate;
	    /// <summary>
	    /// 与校验屏幕绑定的校验日期
	    /// </summary>
        public DateTime CalDate
        {
            get { return _CalDate; }
            set
            {
                SetPropertyValue(ref _CalDate, value, "CalDate");
            }
        }

        private string _CalDateBinding;
	    /// <summary>
	    /// 与校验屏幕绑定的校验日期时间
	    /// </summary>
        public string CalDateBinding
        {
            get { return _CalDateBinding; }
            set
            {
                SetPropertyValue(ref _CalDateBinding, value, "CalDateBinding");
            }
        }

        /// <summary>
        /// This and the three error strings below hold text that is already formatted. This class
        /// does no calculation of its own.
        /// </summary>
        private string _RangeErrorBinding;
	    /// <summary>
	    /// 与校验屏幕绑定的量程误差绝对值
	    /// </summary>
        public string RangeErrorBinding
        {
            get { return _RangeErrorBinding; }
            set
            {
                SetPropertyValue(ref _RangeErrorBinding, value, "RangeErrorBinding");
            }
        }

        private string _RangeErrorPercent;
	    /// <summary>
	    /// 与校验屏幕绑定的误差百分比
	    /// </summary>
        public string RangeErrorPercent
        {
            get { return _RangeErrorPercent; }
            set
            {
                SetPropertyValue(ref _RangeErrorPercent, value, "RangeErrorPercent");
            }
        }

        private string _ReadErrorBinding;
	    /// <summary>
	    /// 与校验屏幕绑定的读数误差绝对值
	    /// </summary>
        public string ReadErrorBinding
        {
            get { return _ReadErrorBinding; }
            set
            {
                SetPropertyValue(ref _ReadErrorBinding, value, "ReadErrorBinding");
            }
        }

        private string _ReadErrorPercent;
	    /// <summary>
	    /// 与校验屏幕绑定的读数误差百分比
	    /// </summary>
        public string ReadErrorPercent
        {
            get { return _ReadErrorPercent; }
            set
            {
                SetPropertyValue(ref _ReadErrorPercent, value, "ReadErrorPercent");
            }
        }

        private string _IsTappedString;
	    /// <summary>
	    /// 与校验屏幕绑定的是否被tapped标准值.
        /// 应返回当前语言：记录被Tapped、记录未被Tapped
	    /// </summary>
        public string IsTappedString
        {
            get
            {
                // The text is looked up on every read, so it follows the current language. True
                // gives the record string, and false gives the not-recorded string.
                _IsTappedString = TaskData.IsTapped ? LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_RECORD") : LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_NOTRECORD");
                return _IsTappedString;
            }
        }
        
        private string _XmittransferFuncionString;
	    /// <summary>
	    /// 与校验屏幕绑定的传递函数的标准值.
        /// 应返回当前语言：线性、平方
	    /// </summary>
        public string XmittransferFuncionString
        {
            get
            {
                // Only Linear gets the linear text; any other transfer function shows the square
                // text.
                _XmittransferFuncionString = TaskData.XmittransferFuncion == Selbera.Comm.Common.Data.DataEnumeration.TransferFunction.Linear ? LanguageHelper.Instance.GetString("LANG_DOMAIN_TRANSFERFUNCTION_LINEAR") : LanguageHelper.Instance.GetString("LANG_DOMAIN_TRANSFERFUNCTION_SQUARE");
                return _XmittransferFuncionString;
            }
        }

        private string _TripTypeString;
	    /// <summary>
	    /// 与校验屏幕绑定的跳变类型
	    /// </summary>
        public string TripTypeString
        {
            get { return _TripTypeString; }
            set
            {
                SetPropertyValue(ref _TripTypeString, value, "TripTypeString");
            }
        }

        /// <summary>
        /// Starts as an empty collection, so bindings and loops can use it before data is loaded.
        /// </summary>
        private ObservableCollection<SingleCalibrationData> _AsFoundCalibrationDataList=new ObservableCollection<SingleCalibrationData>();
	    /// <summary>
	    /// 与校验信息As Found数据文件绑定的集合
	    /// </summary>
        public ObservableCollection<SingleCalibrationData> AsFoundCalibrationDataList
        {
            get { return _AsFoundCalibrationDataList; }
            set
            {
                SetPropertyValue(ref _AsFoundCalibrationDataList, value, "AsFoundCalibrationDataList");
            }
        }

        private ObservableCollection<SingleCalibrationData> _AsLeftCalibrationDataList=new ObservableCollection<SingleCalibrationData>();
	    /// <summary>
	    /// 与校验信息As Left数据文件绑定的集合
	    /// </summary>
        public ObservableCollection<SingleCalibrationData> AsLeftCalibrationDataList
        {
            get { return _AsLeftCalibrationDataList; }
            set
            {
                SetPropertyValue(ref _AsLeftCalibrationDataList, value, "AsLeftCalibrationDataList");
            }
        }

        /// <summary>
        /// Null until assigned from outside, unlike the two plain collections above.
        /// </summary>
        private ListCollectionView _AsFoundGroupedTestDataList;
	    /// <summary>
	    /// 绑定页面As Found 数据的集合
	    /// </summary>
        public ListCollectionView AsFoundGroupedTestDataList
        {
            get { return _AsFoundGroupedTestDataList; }
            set
            {
                SetPropertyValue(ref _AsFoundGroupedTestDataList, value, "AsFoundGroupedTestDataList");
            }
        }

        private ListCollectionView _AsLeftGroupedTestDataList;
        /// <summary>
        /// 绑定页面As Left 数据的集合
        /// </summary>
        public ListCollectionView AsLeftGroupedTestDataList
        {
            get { return _AsLeftGroupedTestDataList; }
            set
            {
                SetPropertyValue(ref _AsLeftGroupedTestDataList, value, "AsLeftGroupedTestDataList");
            }
        }

        private int _SequenceNumber;
        /// <summary>
        /// 校验任务的序列号
        /// </summary>
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set
            {
                SetPropertyValue(ref _SequenceNumber, value, "SequenceNumber");
            }
        }

        private bool _IsSelected = false;
        /// <summary>
        /// 校验任务是否被选中
        /// </summary>
        public bool IsSelected
        {
            get { return _IsSelected; }
            set 
            { 
                SetPropertyValue(ref _IsSelected, value, "IsSelected");
                // Raised after every set, even if the value did not change. Nothing happens when
                // no handler is attached.
                if (TaskSelectedChanged != null)  TaskSelectedChanged();
            }
        }
        #endregion
    }
}
