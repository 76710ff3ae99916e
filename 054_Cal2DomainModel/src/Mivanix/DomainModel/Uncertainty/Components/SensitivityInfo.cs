/*
 * Describes how the sensitivity coefficient of an uncertainty component is obtained: either a
 * fixed number or a system value, together with an ordered list of formula parameters and an
 * optional custom formula. SensitivityInfo owns the parameter collection and re-runs the
 * sequencing service on every change to it. SensitivityType supplies the two shared choices,
 * compared by ID through its == operator. GetSensitivityValue yields FixedValue only for the fixed
 * choice and 1 in every other case.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Linq.Expressions;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using Cal2.Core.Services;
using Selbera.ExpressionCal;

namespace Cal2.DomainModel.Uncertainty.Components
{
    /// <summary>
    /// 灵敏度系数计算信息
    /// </summary>
    [Serializable]
    public class SensitivityInfo : SimpleViewModel
    {
        private SensitivityType _Type;
        private ObservableCollection<ComponentCalParameter> _Parameters;
        private string _CustomFormula;
                
        public SensitivityInfo()
        {
            Parameters = new ObservableCollection<ComponentCalParameter>();
            // The handler is attached only to the collection created here; this class does not
            // hook up a collection later assigned through Parameters.
            Parameters.CollectionChanged += new NotifyCollectionChangedEventHandler(this.SetCollectionSequence);
        }

        //灵敏度系数计算方式：固定值 或 系统值
        public SensitivityType Type
        {
            get { return _Type; }
            set
            {
                SetPropertyValue<SensitivityType>(ref _Type, value, "Type");
            }
        }

        /// <summary>
        /// Defaults to 1, the same value GetSensitivityValue returns for the non-fixed types.
        /// </summary>
        private double _FixedValue = 1;
        /// <summary>
        /// 灵敏度系数为固定值时所代表的值
        /// </summary>
        public double FixedValue
        {
            get { return _FixedValue; }
            set
            {
                SetPropertyValue<double>(ref _FixedValue, value, "FixedValue");
            }
        }

        /// <summary>
        /// 灵敏度系数计算参数集合（灵敏度公式中变量）
        /// </summary>
        public ObservableCollection<ComponentCalParameter> Parameters
        {
            get { return _Parameters; }
            set
            {
                SetPropertyValue<ObservableCollection<ComponentCalParameter>>(ref _Parameters, value, () => this.Parameters);
            }
        }

        /// <summary>
        /// 系统计算或操作结果
        /// </summary>
        public ComponentCalParameter SystemParameter 
        {
            // Returns the first parameter flagged IsSystem, or null when none is; Parameters must
            // not be null.
            get { return Parameters.FirstOrDefault(t => t.IsSystem == true); }
        }

        /// <summary>
        /// 自定义公式
        /// </summary>
        public string CustomFormula
        {
            get { return _CustomFormula; }
            set
            {
                SetPropertyValue<string>(ref _CustomFormula, value, () => this.CustomFormula);
            }
        }

        /// <summary>
        /// Runs on every add, remove, replace, move or reset of Parameters and hands the whole
        /// collection to the sequencing service.
        /// </summary>
        public void SetCollectionSequence(object sender, NotifyCollectionChangedEventArgs e)
        {
            Cal2.Core.Services.SequencingService.SetCollectionSequence<ComponentCalParameter>(Parameters);
        }

        public override string ToString()
        {
            // A null Type matches neither constant, because this type's == is false whenever an
            // operand is null, and so it reaches the final string.Empty.
            if (this.Type == null)
                return string.Empty;
            if (this.Type == SensitivityType.FixedValue)
                return this.FixedValue.ToString();
            if (this.Type == SensitivityType.SystemValue)
                return SensitivityType.SystemValue.Name;
            return string.Empty;
        }

        public double GetSensitivityValue()
        {
            if (this.Type == SensitivityType.FixedValue)
            {
                return this.FixedValue;
            }
            // SystemValue and a null Type both end here with 1; only the fixed type returns a
            // configured number.
            return 1;
        }
    }

    /// <summary>
    /// 灵敏度系数计算方式：固定值、系统值
    /// </summary>
    [Serializable]
    public class SensitivityType
    {
        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private string _Name;
        public string Name
        {
            get
            {
                // Each read with a non-empty ResxName refreshes _Name from the current language.
                if (!string.IsNullOrEmpty(ResxName))
                {
                    _Name = Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString(ResxName);
                }
                return _Name;
            }
            set { _Name = value; }
        }

        private string _ResxName;
        public string ResxName
        {
            get
            {
                return _ResxName;
            }
            set { _ResxName = value; }
        }

        /// <summary>
        /// The name argument is stored as fallback text before ResxName is set.
        /// </summary>
        public SensitivityType(int id, string name, string resxName)
        {
            ID = id;
            Name = name;
            ResxName = resxName;
        }

        private static SensitivityType _FixedValue;
        private static SensitivityType _SystemValue;
        static SensitivityType()
        {
            _FixedValue = new SensitivityType(10, "固定值", "LANG_TEMPERATURE_TYPE_FIXED");
            _SystemValue = new SensitivityType(20, "系统值", "LANG_MODULE_UNCERTAINTYCENTER_CONFIG_SYSTEMVALUE");
        }

        public static SensitivityType FixedValue
        {
            get { return _FixedValue; }
        }

        public static SensitivityType SystemValue
        {
            get { return _SystemValue; }
        }

        /// <summary>
        /// Unlike the other type classes, any null operand makes == false, even when both sides are
        /// null, and makes != true.
        /// </summary>
        public static bool operator ==(SensitivityType left, SensitivityType right)
        {
            if (!object.ReferenceEquals(left, null) && !object.ReferenceEquals(right, null))
            {
                return left.ID == right.ID;
            }
            return false;
        }

        public static bool operator !=(SensitivityType left, SensitivityType right)
        {
            if (!object.ReferenceEquals(left, null) && !object.ReferenceEquals(right, null))
            {
                return left.ID != right.ID;
            }
            return true;
        }

        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Equals and GetHashCode keep object reference identity, so they agree with == only when
        /// the shared static instances are compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
