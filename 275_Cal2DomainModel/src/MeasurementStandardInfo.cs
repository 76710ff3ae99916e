/*
 * Holds one measurement standard record as a bindable object, with each text and nullable date
 * field written through SetPropertyValue from SimpleViewModel. Setting ApplicableUUTClassification
 * drives the rest. It caches the classification's UUT type list by ClassID in
 * CacheApplicableUUTTypes, then rebuilds ApplicableUUTTypeComboBoxViewModel from that cached list
 * through CreateTestSolutionComboBoxViewModel, preselecting the first type of the incoming
 * classification. Members marked NotMapped carry in-memory view state beside the mapped fields.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using Cal2.Core.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Controls;
using Cal2.Windows.Mvvm;
using System;

namespace Cal2.DomainModel
{
    /// <summary>
    /// 计量标准
    /// </summary>
    [Serializable]
    public class MeasurementStandardInfo : SimpleViewModel, ISequencedObject
    {
        /// <summary>
        /// 仪器编号
        /// </summary>
        private string _ID;
        public string ID
        {
            get { return _ID; }
            set
            {
                // The lambda names the property to SetPropertyValue, and every mapped property
                // here follows this pattern, so the compiler checks the name on a rename.
                SetPropertyValue(ref _ID, value, () => ID);
            }
        }

        /// <summary>
        /// 名称
        /// </summary>
        private string _Name;
        public string Name
        {
            get { return _Name; }
            set
            {
                SetPropertyValue(ref _Name, value, () => Name);
            }
        }

        /// <summary>
        /// 英文名称
        /// </summary>
        private string _EnName;
        public string EnName
        {
            get { return _EnName; }
            set
            {
                SetPropertyValue(ref _EnName, value, () => EnName);
            }
        }

        /// <summary>
        /// UUT分类ID
        /// </summary>
        private string _UUTClassID;
        /// <summary>
        /// UUTClassID and UUTTypeID are kept as strings, while the classification cache below is
        /// keyed by the int ClassID.
        /// </summary>
        public string UUTClassID
        {
            get { return _UUTClassID; }
            set
            {
                SetPropertyValue(ref _UUTClassID, value, () => UUTClassID);
            }
        }

        /// <summary>
        /// UUT类型ID
        /// </summary>
        private string _UUTTypeID;
        public string UUTTypeID
        {
            get { return _UUTTypeID; }
            set
            {
                SetPropertyValue(ref _UUTTypeID, value, () => UUTTypeID);
            }
        }

        /// <summary>
        /// 计量证书证号
        /// </summary>
        private string _CertNo;
        public string CertNo
        {
            get { return _CertNo; }
            set
            {
                SetPropertyValue(ref _CertNo, value, () => CertNo);
            }
        }


        /// <summary>
        /// 计量证书证号(正压)
        /// </summary>
        private string _CertNoP;
        /// <summary>
        /// Each P field is set independently; nothing here keeps CertNoP, DueDateP or IssueDateP in
        /// step with their plain counterparts.
        /// </summary>
        public string CertNoP
        {
            get { return _CertNoP; }
            set
            {
                SetPropertyValue(ref _CertNoP, value, () => CertNoP);
            }
        }

        /// <summary>
        /// 测量范围
        /// </summary>
        private string _Range;
        public string Range
        {
            get { return _Range; }
            set
            {
                SetPropertyValue(ref _Range, value, () => Range);
            }
        }

        /// <summary>
        /// 准确度等级
        /// </summary>
        private string _Accuracy;
        public string Accuracy
        {
            get { return _Accuracy; }
            set
            {
                SetPropertyValue(ref _Accuracy, value, () => Accuracy);
            }
        }

        /// <summary>
        /// 评定单位
        /// </summary>
        private string _AssessUnit;
        public string AssessUnit
        {
            get { return _AssessUnit; }
            set
            {
                SetPropertyValue(ref _AssessUnit, value, () => AssessUnit);
            }
        }

        /// <summary>
        /// 被评定单位
        /// </summary>
        private string _BeAssessUnit;
        public string BeAssessUnit
        {
            get { return _BeAssessUnit; }
            set
            {
                SetPropertyValue(ref _BeAssessUnit, value, () => BeAssessUnit);
            }
        }

        /// <summary>
        /// 批准机关
        /// </summary>
        private string _ApprovalAuthority;
        public string ApprovalAuthority
        {
            get { return _ApprovalAuthority; }
            set
            {
                SetPropertyValue(ref _ApprovalAuthority, value, () => ApprovalAuthority);
            }
        }

        /// <summary>
        /// 维修部门
        /// </summary>
        private string _MaintainDepartment;
        public string MaintainDepartment
        {
            get { return _MaintainDepartment; }
            set
            {
                SetPropertyValue(ref _MaintainDepartment, value, () => MaintainDepartment);
            }
        }

        /// <summary>
        /// 专业领域
        /// </summary>
        private string _ProfessionalField;
        public string ProfessionalField
        {
            get { return _ProfessionalField; }
            set
            {
                SetPropertyValue(ref _ProfessionalField, value, () => ProfessionalField);
            }
        }

        /// <summary>
        /// 负责人
        /// </summary>
        private string _PersonInCharge;
        public string PersonInCharge
        {
            get { return _PersonInCharge; }
            set
            {
                SetPropertyValue(ref _PersonInCharge, value, () => PersonInCharge);
            }
        }

        /// <summary>
        /// SN
        /// </summary>
        private string _SN;
        public string SN
        {
            get { return _SN; }
            set
            {
                SetPropertyValue(ref _SN, value, () => SN);
            }
        }

        /// <summary>
        /// 状态
        /// </summary>
        private string _State;
        public string State
        {
            get { return _State; }
            set
            {
                SetPropertyValue(ref _State, value, () => State);
            }
        }

        /// <summary>
        /// 备注
        /// </summary>
        private string _Remark;
        public string Remark
        {
            get { return _Remark; }
            set
            {
                SetPropertyValue(ref _Remark, value, () => Remark);
            }
        }

        /// <summary>
        /// 操作者
        /// </summary>
        private string _Operator;
        public string Operator
        {
            get { return _Operator; }
            set
            {
                SetPropertyValue(ref _Operator, value, () => Operator);
            }
        }

        /// <summary>
        /// 截止日期
        /// </summary>
        private DateTime? _DueDate;
        /// <summary>
        /// Null means no date is set, and the same holds for the other DateTime? fields below.
        /// </summary>
        public DateTime? DueDate
        {
            get { return _DueDate; }
            set
            {
                SetPropertyValue(ref _DueDate, value, () => DueDate);
            }
        }

        /// <summary>
        /// 截止日期(正压)
        /// </summary>
        private DateTime? _DueDateP;
        public DateTime? DueDateP
        {
            get { return _DueDateP; }
            set
            {
                SetPropertyValue(ref _DueDateP, value, () => DueDateP);
            }
        }

        /// <summary>
        /// 发证日期
        /// </summary>
        private DateTime? _IssueDate;
        public DateTime? IssueDate
        {
            get { return _IssueDate; }
            set
            {
                SetPropertyValue(ref _IssueDate, value, () => IssueDate);
            }
        }

        /// <summary>
        /// 发证日期(正压)
        /// </summary>
        private DateTime? _IssueDateP;
        public DateTime? IssueDateP
        {
            get { return _IssueDateP; }
            set
            {
                SetPropertyValue(ref _IssueDateP, value, () => IssueDateP);
            }
        }

        /// <summary>
        /// 创建日期
        /// </summary>
        private DateTime? _CreateDate;
        public DateTime? CreateDate
        {
            get { return _CreateDate; }
            set
            {
                SetPropertyValue(ref _CreateDate, value, () => CreateDate);
            }
        }

        /// <summary>
        /// 更新日期
        /// </summary>
        private DateTime? _UpdateDate;
        public DateTime? UpdateDate
        {
            get { return _UpdateDate; }
            set
            {
                SetPropertyValue(ref _UpdateDate, value, () => UpdateDate);
            }
        }

        /// <summary>
        /// Selection flag kept only on the object: [NotMapped] leaves it out of the data mapping,
        /// as it does for the members below.
        /// </summary>
        private bool _IsSelect;
        /// <summary>
        /// 是否选中
        /// </summary>
        [NotMapped]
        public bool IsSelect
        {
            get { return _IsSelect; }
            set
            {
                SetPropertyValue(ref _IsSelect, value, () => IsSelect);
            }
        }

        /// <summary>
        /// Ordering value that is NotMapped, so it is not part of the mapped columns.
        /// </summary>
        private int _SequenceNumber;
        /// <summary>
        /// 序数
        /// </summary>
        [NotMapped]
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set
            {
                SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber);
            }
        }

        /// <summary>
        /// Example: setting a classification with ClassID 3 and types 7 and 9 caches {3: [7, 9]}
        /// and offers 7 and 9 with "7" selected. Setting another object with ClassID 3 but only
        /// type 9 keeps the cached [7, 9], so the box still offers 7 and 9, now with "9" selected.
        /// </summary>
        private UUTClassification _ApplicableUUTClassification;
        /// <summary>
        /// 适用的关联UUT分类
        /// </summary>
        [NotMapped]
        public UUTClassification ApplicableUUTClassification
        {
            get { return _ApplicableUUTClassification; }
            set
            {
                // The property name is passed as a string here, not as a lambda, so a rename needs
                // this string changed too. The cache and combo box work runs only when
                // SetPropertyValue returns true.
                if (SetPropertyValue(ref _ApplicableUUTClassification, value, "ApplicableUUTClassification"))
                {
                    // Setting null stores null but leaves the cache and the existing combo box
                    // view model as they were.
                    if (value != null)
                    {
                        // The cache is created lazily, so it stays null until the first non-null
                        // classification arrives. It is also recreated here if
                        // CacheApplicableUUTTypes was set to null.
                        if (_CacheApplicableUUTTypes == null) _CacheApplicableUUTTypes = new Dictionary<int, System.Collections.ObjectModel.ObservableCollection<UUTType>>();
                        //Add to cache
                        if (!_CacheApplicableUUTTypes.ContainsKey(value.ClassID))
                        {
                            // The first list stored for a ClassID wins; a later classification
                            // with the same ClassID does not replace it.
                            _CacheApplicableUUTTypes.Add(value.ClassID, value.UUTTypeList);
                        }
                        // The first UUT type of the incoming classification is preselected. An
                        // empty UUTTypeList preselects nothing.
                        if (_CacheApplicableUUTTypes.ContainsKey(value.ClassID)) CreateTestSolutionComboBoxViewModel(_CacheApplicableUUTTypes[value.ClassID], value.UUTTypeList.Select(t => t.UUTTypeID.ToString()).FirstOrDefault() ?? string.Empty);
                    }
                }
            }
        }


        /// <summary>
        /// Keyed by the int ClassID and holding the UUT type collection first seen for that class.
        /// The public setter can replace or clear the whole cache, and the classification setter
        /// refills it.
        /// </summary>
        private Dictionary<int, System.Collections.ObjectModel.ObservableCollection<UUTType>> _CacheApplicableUUTTypes;
        [NotMapped]
        public Dictionary<int, System.Collections.ObjectModel.ObservableCollection<UUTType>> CacheApplicableUUTTypes
        {
            get { return _CacheApplicableUUTTypes; }
            set
            {
                SetPropertyValue(ref _CacheApplicableUUTTypes, value, () => CacheApplicableUUTTypes);
            }
        }

        /// <summary>
        /// NonSerialized keeps the combo box view model out of binary serialization, so a
        /// deserialized copy has it null until ApplicableUUTClassification is set again.
        /// </summary>
        [NonSerialized]
        private MultiSelectComboBoxViewModel _ApplicableUUTTypeComboBoxViewModel;
        /// <summary>
        /// UUT类型
        /// </summary>
        [NotMapped]
        public MultiSelectComboBoxViewModel ApplicableUUTTypeComboBoxViewModel
        {
            get { return _ApplicableUUTTypeComboBoxViewModel; }
            set
            {
                SetPropertyValue(ref _ApplicableUUTTypeComboBoxViewModel, value, () => ApplicableUUTTypeComboBoxViewModel);
            }
        }
        /// <summary>
        /// A plain auto-property: unlike the others it does not go through SetPropertyValue.
        /// </summary>
        [NotMapped]
        public bool IsNew { get; set; }


        /// <summary>
        /// 生成测试方案类型ViewModel
        /// </summary>
        /// <param name="tsList"></param>
        /// <param name="selectedIDString"></param>
        private void CreateTestSolutionComboBoxViewModel(System.Collections.ObjectModel.ObservableCollection<UUTType> tsList, string selectedIDString)
        {
            // Each entry is the UUT type ID as text, its name and the UUTType itself, in list
            // order. The ID text uses the same ToString form as the selected ID the caller passes.
            List<Tuple<string, string, object>> ttsList = new List<Tuple<string, string, object>>();
            // All serves as a loop: the lambda always returns true, so every element is visited
            // and added.
            tsList.All(t =>
            {
                ttsList.Add(new Tuple<string, string, object>(
                    t.UUTTypeID.ToString(),
                    t.Name,
                    t));
                return true;
            });

            // A new instance replaces the old view model each time, so selections made in the
            // previous one are not carried over. An empty list yields a view model with no
            // entries.
            ApplicableUUTTypeComboBoxViewModel = new MultiSelectComboBoxViewModel(ttsList, selectedIDString);
        }


    }

}
