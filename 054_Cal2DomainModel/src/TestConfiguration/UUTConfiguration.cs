/*
 * Holds a UUT configuration record together with view state for editing it. Auto-properties hold
 * the stored values, and the [NotMapped] members are derived from them. The industry norm fields
 * come from the first IndustryNorm, and CurrentUUTClassification and CurrentUUTType wrap
 * UUTClassID and UUTTypeID through UUTTypeHelper. StandardType and BusinessType wrap nullable ids
 * and fill in defaults. SelectTestProgramCommand opens a dialog over TestProgramList, and
 * GetAccuracyTypeList picks accuracy types from the standard and the UUT type.
 */
using Cal2.Core.Interfaces;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.DomainModel.TestConfiguration.Views;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Cal2.Wpf.ModuleBase;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.DomainModel.TestConfiguration
{
    [global::System.Serializable]
    public class UUTConfiguration : SimpleViewModel, ISequencedObject,ICheckedObject
    {
        public UUTConfiguration()
        {
            // Starts with an empty norm list, so the derived norm properties return empty strings.
            IndustryNorms = new List<IndustryNorm>();
        }

        #region 属性成员

        public string ID { get; set; }

        public int UUTClassID { get; set; }

        public int UUTTypeID { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string TestProgramID { get; set; }

        public string DataProcessorID { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime UpdateDate { get; set; }

        public string Operator { get; set; }

        public string XlsTemplateFileName { get; set; }

        public string XlsTemplateConfigFile { get; set; }

        public bool IsEnable { get; set; }

        public bool IsUserEnable { get; set; }

        public bool IsDefault { get; set; }

        public bool IsCustomTemplate { get; set; }

        public bool IsDelete { get; set; }

        /// <summary>
        /// Holds the IndustryStandardType id; StandardType reads null or 0 as JJG.
        /// </summary>
        public int? TypeID { get; set; }

        public bool IsSystem { get; set; }

        public virtual ICollection<IndustryNorm> IndustryNorms { get; set; }

        /// <summary>
        /// Gets or sets the parent UUT configuration ID
        /// </summary>
        /// <value>The parent UUT configuration ID.</value>
        public string ParentUUTConfigurationID { get; set; }

        /// <summary>
        /// Gets or sets the business type ID
        /// </summary>
        /// <value>The business type ID.</value>
        public int? BusinessTypeID { get; set; }

        /// <summary>
        /// 资源文件中的型号规格名称。(仅用于命令保存。)
        /// </summary>
        public string ResxName { get; set; }

        /// <summary>
        /// 资源文件中的型号规格数据描述。(仅用于命令保存.)
        /// </summary>
        public string ResxDescription { get; set; }

        #endregion

        #region 不映射属性


        /// <summary>
        /// Gets or sets the sequence number.
        /// </summary>
        /// <value>The sequence number.</value>
        [NotMapped]
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, "SequenceNumber"); }
        }
        int _SequenceNumber;

        [NotMapped]
        public bool IsChecked
        {
            get { return _IsChecked; }
            set { SetPropertyValue(ref _IsChecked, value, "IsChecked"); }
        }
        bool _IsChecked;

        /// <summary>
        /// 所属行业编码
        /// </summary>
        [NotMapped]
        public string IndustryNormCode
        {
            get
            {
                string code = string.Empty;

                // ICollection has no indexer, so the loop takes the first element and breaks; a
                // null or empty collection gives an empty string. IndustryNormName and
                // IndustryNormIssuer follow the same pattern.
                if (IndustryNorms != null && IndustryNorms.Count > 0)
                {
                    foreach (var norm in IndustryNorms)
                    {
                        code = norm.Code;
                        break;
                    }
                }

                return code;
            }
        }

        /// <summary>
        /// 自定义型号规格报告XLS模版文件名
        /// </summary>
        [NotMapped]
        public string UserXlsTemplateFileName
        {
            get
            {
                // A norm code takes precedence over the stored file name: code "ABC" yields
                // "ABC.xls". With no norm, XlsTemplateFileName is returned as it is, which may be
                // null.
                if (!string.IsNullOrEmpty(IndustryNormCode))
                {
                    return string.Format("{0}.xls", IndustryNormCode);
                }
                else
                    return XlsTemplateFileName;
            }
        }

        /// <summary>
        /// 所属行业名称
        /// </summary>
        [NotMapped]
        public string IndustryNormName
        {
            get
            {
                string name = string.Empty;
                if (IndustryNorms != null && IndustryNorms.Count > 0)
                {
                    foreach (var norm in IndustryNorms)
                    {
                        name = norm.Name;
                        break;
                    }
                }

                return name;
            }
        }

        /// <summary>
        /// 所属行业编制
        /// </summary>
        [NotMapped]
        public string IndustryNormIssuer
        {
            get
            {
                string issuer = string.Empty;
                if (IndustryNorms != null && IndustryNorms.Count > 0)
                {
                    foreach (var norm in IndustryNorms)
                    {
                        issuer = norm.Issuer;
                        break;
                    }
                }
                return issuer;
            }
        }



        [NotMapped]
        public UUTClassification CurrentUUTClassification
        {
            // Looked up from UUTClassID on every read rather than cached.
            get { return UUTTypeHelper.GetUUTClassification(UUTClassID); }
            set
            {
                if (value == null)
                    return;

                if (UUTClassID == value.ClassID)
                    return;

                UUTClassID = value.ClassID;

                // Only a configuration with no ID switches to the first type of the new
                // classification, which needs UUTTypeList to have an entry. Configurations that
                // already have an ID keep their UUTTypeID.
                if (String.IsNullOrEmpty(ID))
                {
                    CurrentUUTType = value.UUTTypeList[0];
                }

                // Raised after CurrentUUTType has been updated, so listeners see both changes.
                RaisePropertyChanged("CurrentUUTClassification");
            }
        }

        [NotMapped]
        public UUTType CurrentUUTType
        {
            // Follows the same pattern as CurrentUUTClassification: null and unchanged values are
            // ignored, and only the id is stored.
            get { return UUTTypeHelper.GetUUTType(UUTTypeID); }
            set
            {
                if (value == null)
                    return;

                if (UUTTypeID == value.UUTTypeID)
                    return;

                UUTTypeID = value.UUTTypeID;

                RaisePropertyChanged("CurrentUUTType");
            }
        }

        /// <summary>
        /// 标准类别
        /// </summary>
        /// <value>The standard type.</value>
        [NotMapped]
        public IndustryStandardType StandardType
        {
            get
            {
                // Reading writes the default: a null or 0 TypeID is set to JJG's id and JJG is
                // returned, with no change notification.
                if (!TypeID.HasValue || TypeID.Value == 0)
                {
                    TypeID = IndustryStandardType.JJG.TypeID;
                    return IndustryStandardType.JJG;
                }
                else
                    return IndustryStandardType.Parse(TypeID.Value);
            }
            set
            {
                // A null TypeID never equals the new id, so it always counts as changed.
                if (TypeID == value.TypeID)
                    return;

                TypeID = value.TypeID;

                RaisePropertyChanged("StandardType");
            }
        }

        /// <summary>
        /// Gets or sets the type of the business.
        /// </summary>
        /// <value>The type of the business.</value>
        [NotMapped]
        public BusinessType BusinessType
        {
            get
            {
                // Like StandardType, a read turns a missing or zero BusinessTypeID into
                // Calibration's id.
                if (!BusinessTypeID.HasValue || BusinessTypeID.Value == 0)
                {
                    BusinessTypeID = BusinessType.Calibration.TypeID;
                    return BusinessType.Calibration;
                }
                else
                    return BusinessType.Parse(BusinessTypeID.Value);
            }
            set
            {
                if (BusinessTypeID == value.TypeID)
                    return;

                BusinessTypeID = value.TypeID;

                RaisePropertyChanged(() => BusinessType);
            }
        }

        /// <summary>
        /// 数据处理程序定义
        /// </summary>
        [NotMapped]
        public DataProcessorDefinition DataProcessorDefinition
        {
            get;
            set;
        }

        /// <summary>
        /// 是否引用了默认行规配置,如果是，
        /// 那么他应该不能更改相关测试项目与测试程序。
        /// </summary>
        [NotMapped]
        public bool IsDefaultProfile
        {
            get;
            set;
        }

        /// <summary>
        /// 测试程序定义
        /// </summary>
        [NotMapped]
        public TestProgramDefinition TestProgramDefinition
        {
            get;
            set;
        }

        /// <summary>
        /// 测试程序列表
        /// </summary>
        [NotMapped]
        public ObservableCollection<TestProgramDefinition> TestProgramList { get; set; }

        /// <summary>
        /// 校准项目列表
        /// </summary>
        [NotMapped]
        public ObservableCollection<CalibrationItem> CalibrationItemList { get; set; }

        /// <summary>
        /// Gets a value indicating whether UUT Configuration is default config.
        /// </summary>
        /// <value><c>true</c> if [is default configuration]; otherwise, <c>false</c>.</value>
        [NotMapped]
        public bool IsDefaultConfiguration
        {
            get
            {
                // Looks up the global setting for this UUT type. The result is true only when its
                // default standard id equals this ID, and false when there is no setting.
                IndustryStandardSettings setting = GlobalParam.Instance.IndustryStandardSettings.Where(t => t.UUTTypeID == UUTTypeID).FirstOrDefault();
                if (setting != null)
                {
                    return setting.DefaultIndustryStandardID == this.ID;
                }
                return false;
            }
        }
        #endregion

        #region 命令
        /// <summary>
        /// 测试程序选择命令
        /// </summary>
        public IDelegateCommand SelectTestProgramCommand 
        {
            get
            {
                // Created on first access; CanExecute reads IsChecked each time it is evaluated.
                if (_SelectTestProgramCommand == null)
                {
                    _SelectTestProgramCommand = new DelegateCommand(SelectTestProgram, () => CanSelectTestProgramCommand);
                }
                return _SelectTestProgramCommand;
            }
            private set
            {
                _SelectTestProgramCommand = value;
            }
        }
        private IDelegateCommand _SelectTestProgramCommand;

        public bool CanSelectTestProgramCommand
        {
            get
            {
                return IsChecked;
            }
        }

        #endregion

        #region 方法成员
        void SelectTestProgram()
        {
            // No dialog opens when the list is null or empty.
            if (TestProgramList == null || TestProgramList.Count == 0)
                return;
            SelectTestProgramViewModel vm = new SelectTestProgramViewModel(TestProgramList, TestProgramDefinition);
            SelectTestProgramView view = new SelectTestProgramView(vm);
            bool? res = view.ShowDialog();
            // Only a true dialog result replaces the definition. The auto-property raises no
            // change notification.
            if (res.HasValue && res.Value)
            {
                this.TestProgramDefinition = vm.SelectedTestProgram;
            }
        }

        /// <summary>
        /// Gets the accuracy type list.
        /// </summary>
        /// <returns>List&lt;AccuracyType&gt;.</returns>
        public List<AccuracyType> GetAccuracyTypeList()
        {
            var list = new List<AccuracyType>();

            // Reading StandardType may write TypeID. JJG gives FixedValue for the blood pressure
            // simulator and VerificationLevel otherwise. Other standards give FullSpan alone for
            // switches, and FullSpan, Grade and Custom otherwise, so the list is never empty.
            if (StandardType==IndustryStandardType.JJG)
            {
                if (UUTTypeID == UUTTypeConstant.P_BLOOD_PRESSURE_SIMULATOR)
                {
                    list.Add(AccuracyType.FixedValue);
                }
                else
                {
                    list.Add(AccuracyType.VerificationLevel);
                }
            }
            else
            {
                if (UUTTypeID == UUTTypeConstant.P_SWITCHES)
                {
                    list.Add(AccuracyType.FullSpan);
                }
                else
                {
                    list.Add(AccuracyType.FullSpan);
                    list.Add(AccuracyType.Grade);
                    list.Add(AccuracyType.Custom);
                }
            }

            return list;
        }

        /// <summary>
        /// 判断指定的配置是否属于当前配置及其衍生配置
        /// </summary>
        /// <param name="configrationID"></param>
        /// <returns></returns>
        public bool IsConfigurationOf(string configrationID)
        {
            // True when the given id is this configuration or its direct parent, so only one level
            // of derivation matches. A null argument matches when ID or ParentUUTConfigurationID
            // is null.
            return ID==configrationID || ParentUUTConfigurationID==configrationID;
        }
        #endregion
    }
}
