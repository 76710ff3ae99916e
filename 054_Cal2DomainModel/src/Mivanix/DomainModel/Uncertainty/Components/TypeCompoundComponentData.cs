using System;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using Mivanix.Wpf.ModuleBase;
using Mivanix.Wpf.ModuleBase.Base;
using Mivanix.Windows.Mvvm;
using Mivanix.Wpf.ModuleBase.Modules;
using Mivanix.MetrologyBase.Accuracy;
using System.ComponentModel.DataAnnotations.Schema;
using Mivanix.Wpf.ModuleBase.Localization;
using Mivanix.Core.Interfaces;
using Mivanix.ExpressionCal;
using Mivanix.Windows.Models;
using Newtonsoft.Json.Serialization;
using Mivanix.DomainModel;
using System.Linq.Expressions;
using Mivanix.Metro;
using Mivanix.DomainModel.Calibration;
using Mivanix.Core;
using System.Windows;
using Mivanix.Wpf.ModuleBase.Configuration;
using Mivanix.DomainModel.TestConfiguration;
using Mivanix.Wpf.ModuleBase.Encrypt;
namespace Mivanix.DomainModel.Uncertainty.Components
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
