using System;
using System.Linq.Expressions;
using Selbera.Domain.Core;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;

namespace Cal2.DomainModel.Uncertainty.Components
{
    /// <summary>
    /// Common base for A and B component data, for property change notification.
    /// </summary>
    [Serializable]
    public class ComponentDataBase : SimpleViewModel
    {

    }

}
