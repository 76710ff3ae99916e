using System;
using System.Linq.Expressions;
using Selbera.Domain.Core;
using Mivanix.Windows.Mvvm;
using Mivanix.Windows.Mvvm.ViewModel;
using Mivanix.Windows.Mvvm.Windows;
using Mivanix.DomainModel.Uncertainty.Components.ComponentDataSources;

namespace Mivanix.DomainModel.Uncertainty.Components
{
    /// <summary>
    /// Common base for A and B component data, for property change notification.
    /// </summary>
    [Serializable]
    public class ComponentDataBase : SimpleViewModel
    {

    }

}
