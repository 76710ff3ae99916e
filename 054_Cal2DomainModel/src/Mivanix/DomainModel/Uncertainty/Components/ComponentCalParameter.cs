using System;
using System.Linq.Expressions;
using Selbera.Domain.Core;
using Cal2.Windows.Mvvm;
using Cal2.Core.Interfaces;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Calibration;

namespace Cal2.DomainModel.Uncertainty.Components
{
    /// <summary>
    /// 分量计算参数：如测量点数量、测量点均值等
    /// </summary>
    [Serializable]
    public class ComponentCalParameter : SimpleViewModel,ISequencedObject
    {
        private string _Name;
        public string Name
        {
            get { return _Name; }
            set
            {
                SetPropertyValue<string>(ref _Name, value, () => this.Name);
            }
        }

        private string _ResxName;
        public string ResxName
        {
            get { return _ResxName; }
            set
            {
                SetPropertyValue<string>(ref _ResxName, value, () => this.ResxName);
            }
        }

        private string _Code;
        /// <summary>
        /// 名称标识：如a、b、c
        /// </summary>
        public string Code
        {
            get { return _Code; }
            set
            {
                SetPropertyValue<string>(ref _Code, value, () => this.Code);
            }
        }

        private bool _IsSystem = false;
        /// <summary>
        /// 是否系统参数
        /// </summary>
        public bool IsSystem
        {
            get { return _IsSystem; }
            set
            {
                SetPropertyValue<bool>(ref _IsSystem, value, () => this.IsSystem);
            }
        }

        private ComponentDataSourceBase _DataSource;
        /// <summary>
        /// 数据来源
        /// </summary>
        public ComponentDataSourceBase DataSource
        {
            get { return _DataSource; }
            set
            {
                // Name is only taken from the data source when it is still empty, so a renamed
                // parameter keeps its name.
                SetPropertyValue<ComponentDataSourceBase>(ref _DataSource, value, () => this.DataSource);
                if (value != null && string.IsNullOrEmpty(this.Name))
                    this.Name = value.Name;
                // Notified, but the backing flag is not changed from the data source here.
                RaisePropertyChanged("IsManualDataSource");
            }
        }

        private bool _IsManualDataSource = false;
        /// <summary>
        /// 是否手动输入数据
        /// </summary>
        public bool IsManualDataSource
        {
            get { return _IsManualDataSource; }
            set
            {
                SetPropertyValue<bool>(ref _IsManualDataSource, value, () => this.IsManualDataSource);
            }
        }

        private double _ParameterValue;
        /// <summary>
        /// 参数值
        /// </summary>
        public double ParameterValue
        {
            get { return _ParameterValue; }
            set
            {
                SetPropertyValue<double>(ref _ParameterValue, value, () => this.ParameterValue);
            }
        }
        /// <summary>
        /// 参数单位
        /// </summary>
        private string _ParameterUnit;
        public string ParameterUnit
        {
            get { return _ParameterUnit; }
            set { SetPropertyValue<string>(ref _ParameterUnit, value, () => this.ParameterUnit); }
        }

        /// <summary>
        /// 判断路径或数据来源，传入Record（点，单位，索引）
        /// </summary>
        /// <returns></returns>
        public double GetCalParameterValue(CalibrationRecord record, double setpoint, string setpointunit, int setpointIndex, out string unitString)
        {
            unitString = string.Empty;
            if (DataSource != null)
            {
                // The data source may fill unitString by reference; without a source the result is
                // NaN and the unit stays empty.
                return DataSource.GetValueWithObject(record, setpoint, setpointunit, setpointIndex, ref unitString);
            }
            return Double.NaN;
        }

        private int _SequenceNumber;
        /// <summary>
        /// 序列号：a/b/c/d……
        /// </summary>
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set
            {
                SetPropertyValue<int>(ref _SequenceNumber, value, () => this.SequenceNumber);

                // Setting the sequence also rewrites Code, so a manually set Code is lost on
                // resequencing.
                Code = NumberToLetter(value);
            }
        }

        /// <summary>
        /// 数字转字母
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public static string NumberToLetter(int num)
        {
            string newcode = "";
            if (1 <= num && 26 >= num)//1--26
            {
                newcode = ((char)(num - 1 + 97)).ToString();
            }
            else if (num > 26)//>26
            {
                var n1 = num / 26;
                var n2 = num - (n1 * 26);
                // A remainder of 0 means the last letter is z, so one is borrowed from the leading
                // part; e.g. 52 = 2*26 becomes 1 and 26, giving az.
                if (n2 == 0)
                    newcode = NumberToLetter(n1 - 1) + NumberToLetter(26);
                else
                    newcode = NumberToLetter(n1) + NumberToLetter(n2);
            }
            return newcode;
        }
    }
}
