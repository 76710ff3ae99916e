using Cal2.Wpf.ModuleBase.Measure;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using UDOMAIN = Cal2.DomainModel;

namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    /// <summary>
    /// Base for the per-device-type feature editors shown inside the device edit window; Create
    /// picks the concrete subclass by its DUTFeatureViewModelAttribute.
    /// </summary>
    public class FeatureDataViewModelBase : ViewModel
    {
        #region 变量和属性

        private UDOMAIN.UUT _UUT;
        private List<UDOMAIN.ServiceConditionType> _ServiceConditionTypeList;

        protected EditUUTViewModel DUTWindowVM = null;

        public UDOMAIN.UUT UUT
        {
            get { return _UUT; }
            set { SetPropertyValue(ref _UUT, value, "UUT"); }
        }
        public List<UDOMAIN.ServiceConditionType> ServiceConditionTypeList
        {
            get { return _ServiceConditionTypeList; }
            set { SetPropertyValue(ref _ServiceConditionTypeList, value, "ServiceConditionTypeList"); ; }
        }

        [Import]
        protected Windows.Interfaces.IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// 有效数据时，记录必要的提示信息
        /// </summary>
        public StringBuilder ValidDataMessage { get; set; } = new StringBuilder();

        protected UDOMAIN.TestConfiguration.UUTConfiguration Configuration { get; set; }

        /// <summary>
        /// 是否完成初始化
        /// </summary>
        protected bool IsCompletedInit { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public List<string> ErrorMsgList { get; set; }

        /// <summary>
        /// 是否要显示 IJJG 使用条件编辑区域
        /// </summary>
        public bool IsShowUseCondition
        {
            // Without a configuration only the company check applies; with one, the standard type
            // must also be JJG.
            get { return Configuration == null ? ACalProductInfo.Company == CompanyName.calleno : ACalProductInfo.Company == CompanyName.calleno && Configuration.StandardType == IndustryStandardType.JJG; }
        }

        /// <summary>
        /// 是否要显示 32 校准计划详细页
        /// </summary>
        public virtual bool IsShowDUTProfile
        { get { return true; } }


        #endregion
        #region 构造函数
        /// <summary>
        /// ViewModel
        /// </summary>
        public FeatureDataViewModelBase(EditUUTViewModel dutWindowVM, UDOMAIN.UUT uut, UDOMAIN.TestConfiguration.UUTConfiguration configuration)
        {
            DUTWindowVM = dutWindowVM;
            UUT = uut;
            Configuration = configuration;
        }


        /// <summary>
        /// 根据选择的参数的类型，生成不同的客户端控制界面及响应处理函数
        /// </summary>
        public static FeatureDataViewModelBase Create(EditUUTViewModel dutWindowVM, UDOMAIN.UUT uut, UDOMAIN.TestConfiguration.UUTConfiguration configuration)
        {
            // This list is never filled; the first matching type is returned directly.
            List<FeatureDataViewModelBase> ret = new List<FeatureDataViewModelBase>();

            //在ACal Content中都是暂定的，所以，只创建一个控制界面的类
            Type[] types = typeof(DUTFeatureViewModelAttribute).Assembly.GetTypes();
            foreach (Type type in types)
            {
                object[] customAttributes = type.GetCustomAttributes(false);
                if (customAttributes == null || customAttributes.Length == 0)
                    continue;

                foreach (Attribute attribute in customAttributes)
                {
                    if (attribute is DUTFeatureViewModelAttribute)
                    {
                        DUTFeatureViewModelAttribute att = attribute as DUTFeatureViewModelAttribute;

                        // Types whose attribute lists no device types, or not the current one, are
                        // skipped; if none match, Create returns null.
                        if (att == null || att.SupportDUTTypes == null || !att.SupportDUTTypes.Contains(uut.CurrentUUTType))
                            continue;

                        // Initialize 已经不是抽象函数，放到工厂中，是为了减少所负的责任
                        var viewModel = Activator.CreateInstance(type, dutWindowVM, uut, configuration) as FeatureDataViewModelBase;
                        if (viewModel != null)
                        {
                            viewModel.Initialize();
                            // The flag is set only after Initialize returns, so subclasses can
                            // tell setup-time property changes apart from user edits.
                            viewModel.IsCompletedInit = true;
                        }
                        // The first matching type wins; if several types support the same device
                        // type, the order of GetTypes decides.
                        return viewModel;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 派生时应该重新
        /// </summary>
        public virtual void Initialize()
        {
        }
        #endregion

        /// <summary>
        /// 调整 TSensor 被校对象ViewModel时需要
        /// </summary>
        /// <returns></returns>
        public virtual bool IsNeedUpdateCalibrationProfile()
        {
            return false;
        }

        public void ClearValidDataMessage()
        {
            ValidDataMessage.Clear();
        }

        public void AppendInvalidFieldMessageToValidDataMessage(string fieldResxName)
        {
            var message = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_ADAPTERCONFIG_PARAINVALID"), LanguageHelper.Instance.GetString(fieldResxName));
            ValidDataMessage.AppendLine(message);
        }

        /// <summary>
        /// UUT编辑窗口确定并关闭前，用于检验输入数据的正确性，在 ValidDataMessage 中记录必要的提示信息
        /// </summary>
        public virtual bool IsValidData()
        {
            return true;
        }

        public virtual bool IsValidData(StringBuilder errorMsg)
        {
            return true;
        }

        public virtual bool IsValidAccuracy(StringBuilder errorMsg)
        {
            return true;
        }

        public virtual bool IsValidResolution(StringBuilder errorMsg)
        {
            return true;
        }

        /// <summary>
        /// 将有关被校设备（通用设备）属性的值更新到UUT中
        /// 编辑UUT(或者该特性)的属性，在子类中实现
        /// </summary>
        public virtual void SetDataToUUT()
        { 
        }

        /// <summary>
        /// 设置默认的校准周期
        /// </summary>
        /// <param name="uut"></param>
        public virtual void SetDefaultCalInterval(UDOMAIN.UUT uut)
        {
            // A stored definition for this device takes precedence over the fallback.
            UDOMAIN.CalibratingPeriodDefinition calibratingPeriodDefinition = CalibratingPeriodDAO.GetData(uut);

            if (calibratingPeriodDefinition != null)
            {
                // The values are written to the UUT property, not to the uut argument; both are
                // the same object only when the caller passes UUT.
                UUT.CalIntervalObject = calibratingPeriodDefinition.Value;
                UUT.CalIntervalDateTypeObject = calibratingPeriodDefinition.DateType;
            }
            else
            {
                // Fallback interval when no definition exists: 12 months.
                UUT.CalIntervalObject = 12;
                UUT.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
            }
        }
    }
}
