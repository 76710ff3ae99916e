/*
 * Lets the user pick, for each pressure instrument type, one of two rounding methods for reference
 * values, showing only the types marked visible. The constructor fills DUTTypeList with localized
 * type names in a fixed order and RoundMethodList with the two localized method names. It then
 * pairs the incoming rounding list and visibility list with that order by index.
 * ReferenceValueRoundMethodList holds the rows shown, numbered from one, while
 * ReferenceValueRoundingMethodList keeps every incoming value, visible or not. OK and Cancel close
 * the dialog with true and false.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Cal2.DomainModel;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Business.ViewModels
{
    public class ReferenceValueRoundMethodConfigViewModel : ViewModel
    {
        //器具类型
        public string DIALPRESSUREGAUGE = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIALPRESSUREGAUGE");
        /// <summary>
        /// These names come from field initializers, which run before the constructor body, so
        /// GetDUTTypeList can already use them.
        /// </summary>
        public string PRECISEDIALPRESSUREGAUGE = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRECISEDIALPRESSUREGAUGE");
        public string DIGITALPRESSUREGAUGE = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE");
        public string PRESSURETRANSMITTER = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURETRANSMITTER");
        public string PRESSURECONTROLLERS = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURECONTROLLERS");
        public string SPHYGMOMANOMETER = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_SPHYGMOMANOMETER");
        public string PRESSUREREGULATOR = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSUREREGULATOR");
        public string PRESSUREREGULATORSWITHFLOWMETER = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSUREREGULATORSWITHFLOWMETER");
        public string LOCOMOTIVEPRESSUREGAUGE = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_LOCOMOTIVEPRESSUREGAUGE");
        public string IPCONVERTERS = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_IPCONVERTERS");
        public string ANEROIDBAROMETER = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_ANEROID_BAROMETER");
        public string DIGITALBAROMETER = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITAL_BAROMETER");
        public string ATMOSPHERICPRESSURESENSOR = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_ATMOSPHERIC_PRESSURE_SENSOR");
        public string PRESSURESWITCHES = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESWITCHES");
        public string PRESSURESENSORS = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESENSORS");
        public string PRESSURESCANNER = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURE_SCANNER");
        public string BLOODPRESSURESIMULATOR = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_NIBP_SIMULATORS");

        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }

        public string Title { get; set; }

        /// <summary>
        /// 器具类型列表
        /// </summary>
        public List<string> DUTTypeList { get; set; }

        /// <summary>
        /// Positions 0 and 1 here match a row's Index, which maps to enum value Index + 1.
        /// </summary>
        public List<string> RoundMethodList { get; set; }

        ObservableCollection<ReferenceValueRoundMethodDefinition> _ReferenceValueRoundMethodList;
        public ObservableCollection<ReferenceValueRoundMethodDefinition> ReferenceValueRoundMethodList
        {
            get { return _ReferenceValueRoundMethodList; }
            set { SetPropertyValue(ref _ReferenceValueRoundMethodList, value, () => ReferenceValueRoundMethodList); }
        }
        /// <summary>
        /// 记录器具类型的选择值列表
        /// </summary>
        public List<ReferenceValueRoundingMethod> ReferenceValueRoundingMethodList { get; set; }

        /// <summary>
        /// The vb list must have at least as many entries as list, in the same index order as
        /// DUTTypeList. Any index marked visible must also exist in DUTTypeList.
        /// </summary>
        public ReferenceValueRoundMethodConfigViewModel(
            List<ReferenceValueRoundingMethod> list, List<Visibility> vb)
        {
            OKCommand = new DelegateCommand(OK);
            CancelCommand = new DelegateCommand(Cancel);
            Title = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_REFERENCEROUNDMETHOD");

            // Must run before the data load below, because that step indexes DUTTypeList by
            // position.
            GetDUTTypeList();

            GetRoundMethodList();

            GetReferenceValueRoundMethodDefinitionData(list, vb);
        }

        public void OK()
        {
            RaiseCloseRequest(true);
        }

        public void Cancel()
        {
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// 器具类型列表初始化
        /// </summary>
        private void GetDUTTypeList()
        {
            // Indices into list and vb refer to this order, not to the order in which the fields
            // are declared.
            DUTTypeList = new List<string>()
            {
                DIALPRESSUREGAUGE,
                PRECISEDIALPRESSUREGAUGE,
                DIGITALPRESSUREGAUGE,
                PRESSURETRANSMITTER,
                PRESSURESWITCHES,
                PRESSURESENSORS,
                PRESSURECONTROLLERS ,
                SPHYGMOMANOMETER,
                PRESSUREREGULATOR,
                PRESSUREREGULATORSWITHFLOWMETER,
                LOCOMOTIVEPRESSUREGAUGE,
                IPCONVERTERS,
                ANEROIDBAROMETER,
                DIGITALBAROMETER,
                ATMOSPHERICPRESSURESENSOR,
                PRESSURESCANNER,
                BLOODPRESSURESIMULATOR
            };
        }

        /// <summary>
        /// 舍位方式列表初始化
        /// </summary>
        private void GetRoundMethodList()
        {
            RoundMethodList = new List<string>()
            {
                LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_MATCHTHEDIGITCOUNTOFTHEREFERENCE"),
                LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_ONEMOREDIGITTHANTHEDUT")
            };
        }

        /// <summary>
        /// 通过数据库存储的开关状态将ReferenceValueRoundMethodDefinition这一列表进行舍位
        /// 使得ReferenceValueRoundMethodList列表呈现启动的器具类型的选项
        /// </summary>
        /// <param name="list">数据库提取的各个器具类型的舍位方式数据</param>
        /// <param name="vb">数据库提取的各个器具类型的“使用”信息</param>
        private void GetReferenceValueRoundMethodDefinitionData(List<ReferenceValueRoundingMethod> list, List<Visibility> vb)
        {
            // A null list leaves both collections untouched, so they stay null when this runs from
            // the constructor.
            if (list != null)
            {
                // The existing collection is cleared rather than replaced, so a view bound to it
                // keeps the same instance.
                if (ReferenceValueRoundMethodList == null)
                    ReferenceValueRoundMethodList = new ObservableCollection<ReferenceValueRoundMethodDefinition>();
                else
                    ReferenceValueRoundMethodList.Clear();

                if (ReferenceValueRoundingMethodList == null)
                    ReferenceValueRoundingMethodList = new List<ReferenceValueRoundingMethod>();
                else
                    ReferenceValueRoundingMethodList.Clear();
                // The index i walks every entry, while j counts only the visible ones so that row
                // numbers stay consecutive. Example: with vb = Visible, Collapsed, Visible, rows 1
                // and 2 are built for the types at indices 0 and 2.
                for (int i = 0, j =0; i < list.Count; i++)
                {
                    ReferenceValueRoundingMethodList.Add(list[i]);
                    // Hidden and Collapsed both exclude the type from the shown rows, though its
                    // value is still kept above.
                    if (vb[i]==Visibility.Visible)
                    {
                        ReferenceValueRoundMethodDefinition rvr = new ReferenceValueRoundMethodDefinition(++j, DUTTypeList[i], list[i]);
                        ReferenceValueRoundMethodList.Add(rvr);
                    }
                   
                }
            }
        }
    }
}
