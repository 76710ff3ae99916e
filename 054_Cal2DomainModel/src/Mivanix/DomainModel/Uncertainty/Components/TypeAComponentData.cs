using System;
using System.Linq.Expressions;
using Selbera.Domain.Core;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;

namespace Cal2.DomainModel.Uncertainty.Components
{
    [Serializable]
    public class TypeAComponentData : ComponentDataBase
    {
        public TypeAComponentData()
        {
            SetPointDatas = new ObservableCollection<RepeatabilityData.SetPointRepeatabilityData>();
        }

        private int _TestGroup = 1;
        /// <summary>
        /// 测试组数量
        /// </summary>
        public int TestGroup
        {
            get { return _TestGroup; }
            set
            {
                SetPropertyValue<int>(ref _TestGroup, value, () => this.TestGroup);
            }
        }

        private int _CollectionTime = 10;
        /// <summary>
        /// 采集时间
        /// </summary>
        public int CollectionTime
        {
            get { return _CollectionTime; }
            set
            {
                SetPropertyValue<int>(ref _CollectionTime, value, () => this.CollectionTime);
            }
        }

        private int _DecimalDigit = 3;
        /// <summary>
        /// 小数位数
        /// </summary>
        public int DecimalDigit
        {
            get { return _DecimalDigit; }
            set
            {
                // Digits are pushed to the set-point data only when the value actually changed.
                if (SetPropertyValue<int>(ref _DecimalDigit, value, () => this.DecimalDigit))
                {
                    SetDecimalDigit(value);
                }
            }
        }

        private string _Unit;
        public string Unit
        {
            get { return _Unit; }
            set
            {
                SetPropertyValue<string>(ref _Unit, value, () => this.Unit);
            }
        }

        private TypeAComponentDataSource _DataSource = TypeAComponentDataSource.FromData;
        /// <summary>
        /// 数据来源：手动输入数据；导入
        /// </summary>
        public TypeAComponentDataSource DataSource
        {
            get 
            {
                // Any source other than the two reference or DIF sources, including null, is reset
                // to FromData on read.
                if (_DataSource == null || (_DataSource != TypeAComponentDataSource.FromRefData && _DataSource != TypeAComponentDataSource.FromDIFData))
                    _DataSource = TypeAComponentDataSource.FromData;
                return _DataSource;
            }
            set { 
                SetPropertyValue<TypeAComponentDataSource>(ref _DataSource, value, () => this.DataSource);
            }
        }

        private StandardDeviationCalculateType _StandardDeviationCalculateType = StandardDeviationCalculateType.BesselFormula;
        /// <summary>
        /// 标准差计算类型
        /// </summary>
        public StandardDeviationCalculateType StandardDeviationCalculateType
        {
            get 
            {
                // Null after deserialization falls back to the Bessel formula.
                if (_StandardDeviationCalculateType == null)
                    _StandardDeviationCalculateType = StandardDeviationCalculateType.BesselFormula;
                return _StandardDeviationCalculateType;
            }
            set { SetPropertyValue<StandardDeviationCalculateType>(ref _StandardDeviationCalculateType, value, () => this.StandardDeviationCalculateType); }
        }

        private ObservableCollection<RepeatabilityData.SetPointRepeatabilityData> _SetPointDatas;
        public ObservableCollection<RepeatabilityData.SetPointRepeatabilityData> SetPointDatas
        {
            get { return _SetPointDatas; }
            set
            {
                SetPropertyValue<ObservableCollection<RepeatabilityData.SetPointRepeatabilityData>>(ref _SetPointDatas, value, () => this.SetPointDatas);
            }
        }

        /// <summary>
        /// Assumes SetPointDatas is not null; assigning null to it makes this throw.
        /// </summary>
        public void SetDecimalDigit(int decimaldigit)
        {
            foreach (RepeatabilityData.SetPointRepeatabilityData item in SetPointDatas)
            {
                item.SetDecimalDigit(decimaldigit);
            }
        }

        public override string ToString()
        {
            return base.ToString();
        }
    }
}
