using System;
using System.Collections.Specialized;
using System.Linq;
using System.Linq.Expressions;
using Selbera.Domain.Core;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.Core.Services;

namespace Cal2.DomainModel.Uncertainty.Components
{
    /// <summary>
    /// B-type component: either a fixed standard uncertainty or one computed from parameters with
    /// an optional formula.
    /// </summary>
    [Serializable]
    public class TypeBComponentData : ComponentDataBase
    {
        private ObservableCollection<ComponentCalParameter> _Parameters;

        public TypeBComponentData()
        {
            Parameters = new ObservableCollection<ComponentCalParameter>();
            // Adds, removes or moves renumber the parameters and reset their letter codes; a
            // collection assigned later lacks this handler.
            Parameters.CollectionChanged += new NotifyCollectionChangedEventHandler(this.SetCollectionSequence);
        }

        /// <summary>
        /// B类分量计算参数集合
        /// </summary>
        public ObservableCollection<ComponentCalParameter> Parameters
        {
            get { return _Parameters; }
            set { SetPropertyValue<ObservableCollection<ComponentCalParameter>>(ref _Parameters, value, () => this.Parameters); }
        }

        /// <summary>
        /// B类分量系统计算结果
        /// </summary>
        public ComponentCalParameter SystemParameter
        {
            // Null when no parameter is flagged IsSystem.
            get { return Parameters.FirstOrDefault(t => t.IsSystem == true); }
        }

        
        private bool _IsFixedValue = true;
        /// <summary>
        /// 标准不确定度是否固定值
        /// </summary>
        public bool IsFixedValue
        {
            get { return _IsFixedValue; }
            set
            {
                SetPropertyValue<bool>(ref _IsFixedValue, value, () => this.IsFixedValue);
            }
        }

        private double _FixedValue;
        /// <summary>
        /// 标准不确定度为固定值时代表的值
        /// </summary>
        public double FixedValue
        {
            get { return _FixedValue; }
            set
            {
                SetPropertyValue<double>(ref _FixedValue, value, () => this.FixedValue);
            }
        }

        private string _CustomFormula;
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
        /// 排序操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SetCollectionSequence(object sender, NotifyCollectionChangedEventArgs e)
        {
            Cal2.Core.Services.SequencingService.SetCollectionSequence<ComponentCalParameter>(Parameters);
        }
    }
}
