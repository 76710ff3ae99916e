/*
 * Holds two boolean options for creating a new test solution: whether to add inner module
 * information and whether to use specified references. Both options start as false and write
 * through the base class's SetPropertyValue.
 */
using System.Windows;
using System.Windows.Controls;

using Cal2.DomainModel.Common;
using Cal2.Wpf.ModuleBase;
using Cal2.Core;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.CommonResx;
using Cal2.Util;
using Cal2.DomainModel.TestConfiguration;
namespace Cal2.DomainModel.TestConfiguration
{
    public class NewTestSolutionUserParameter : SimpleViewModel

    {
        /// <summary>
        /// Backing field for IsAddInnerModuleInfo.
        /// </summary>
        private bool _IsAddInnerModuleInfo;
        public bool IsAddInnerModuleInfo
        {
            get { return _IsAddInnerModuleInfo; }
            set { SetPropertyValue<bool>(ref _IsAddInnerModuleInfo, value, "IsAddInnerModuleInfo"); }
        }

        /// <summary>
        /// Backing field for IsUsingSpecifiedReferences.
        /// </summary>
        private bool _IsUsingSpecifiedReferences;
        public bool IsUsingSpecifiedReferences
        {
            get { return _IsUsingSpecifiedReferences; }
            set { SetPropertyValue<bool>(ref _IsUsingSpecifiedReferences, value, "IsUsingSpecifiedReferences"); }
        }
    }

}
