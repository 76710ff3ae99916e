using System;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Base;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Modules;
using Cal2.MetrologyBase.Accuracy;
using System.ComponentModel.DataAnnotations.Schema;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Core.Interfaces;
using Cal2.ExpressionCal;
using Newtonsoft.Json.Serialization;
using Cal2.DomainModel;
using System.Linq.Expressions;
using Cal2.Metro;
using Cal2.DomainModel.Calibration;
using Cal2.Core;
using System.Windows;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Encrypt;
namespace Cal2.DomainModel.Uncertainty.Components
{
    [Serializable]
    public class TypeCompoundComponentData : ComponentDataBase
    {
        private ObservableCollection<string> _SubComponentIDList;
        /// <summary>
        /// 组成子项的列表
        /// </summary>
        public ObservableCollection<string> SubComponentIDList
        {
            get { return _SubComponentIDList; }
            set
            {
                SetPropertyValue(ref _SubComponentIDList, value, () => SubComponentIDList);
            }
        }

        public TypeCompoundComponentData()
        {
            SubComponents = new ObservableCollection<UncertaintyComponent>();
        }

        [NonSerialized]
        private ObservableCollection<UncertaintyComponent> _SubComponents;
        public ObservableCollection<UncertaintyComponent> SubComponents
        {
            get { return _SubComponents; }
            set
            {
                SetPropertyValue(ref _SubComponents, value, () => SubComponents);
                SubComponentIDList = new ObservableCollection<string>(from t in value select t.ID);
            }
        }
        [NonSerialized]
        private UncertaintyComponent _SelectedComponent;
        public UncertaintyComponent SelectedComponent
        {
            get
            {
                return _SelectedComponent;
            }
            set
            {
                SetPropertyValue(ref _SelectedComponent, value, () => SelectedComponent);
            }
        }

        private bool _IsEnableUnitConversion;
        public bool IsEnableUnitConversion
        {
            get { return _IsEnableUnitConversion; }
            set
            {
                SetPropertyValue(ref _IsEnableUnitConversion, value, () => IsEnableUnitConversion);
            }
        }

        private string _TargetUnit;
        public string TargetUnit
        {
            get { return _TargetUnit; }
            set
            {
                SetPropertyValue(ref _TargetUnit, value, () => TargetUnit);
            }
        }

        private ComponentType _ComponentType = ComponentType.Sum;
        /// <summary>
        /// 组合类型
        /// </summary>
        public ComponentType ComponentType
        {
            get { return _ComponentType; }
            set
            {
                SetPropertyValue(ref _ComponentType, value, () => this.ComponentType);
            }
        }
    }
}
