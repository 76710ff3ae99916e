/*
 * Program-level view model for circuit detector calibration, exported for composition under a
 * fixed name and marked as multichannel. Opening a profile sets ChannelCount from the profile's
 * channel count, or to -1 on failure. UUTs are added through single or batch dialogs, and each
 * added UUT gets its own CircuitDetectorTestPanelViewModel in UUTTestPanels.
 */
using System;
using System.ComponentModel.Composition;
using System.Text;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Device.Interfaces;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Util;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Microsoft.Win32;
using System.Windows.Threading;
using Cal2.MetrologyBase;
using Cal2.Core;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Selbera.Comm.Common;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using Selbera.Domain;
using System.Windows;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    /// <summary>
    /// NonShared creation gives each import its own view model instance.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2ProcessCircuitDetectorTestProgramVM")]
    public class CircuitDetectorTestProgramViewModel : ProcessTestProgramBaseViewModel
    {
        public CircuitDetectorTestProgramViewModel()
            : base()
        {
            _View = "Cal2UI_ProcessTestProgram_CircuitDetectorView";
            IsMultichannel = true;
            IsShowManualControlProcessButton = true;
        }

        /// <summary>
        /// 打开校准规程，并根据校准规程构造各通道的UUT
        /// </summary>
        public override bool OpenCalibrationProfile()
        {
            // ChannelCount follows the profile's ChannelsCount after a successful open and is set
            // to -1 when opening fails.
            bool result = base.OpenCalibrationProfile();
            if (result)
                ChannelCount = (CalibrationProfile as Pro_CircuitDetectorCalibrationProfile).ChannelsCount;
            else
                ChannelCount = -1;
            return result;
        }

        /// <summary>
        /// 批量创建新UUT
        /// </summary>
        protected override void BatchNewUUT()
        {
            try
            {
                // Batch creation passes the dialog's UUT list to ProcessAddingUUTList only on OK,
                // and any exception is routed to ExceptionHelper instead of propagating.
                var vm = new AddUUTViewModel(TestConfiguration);
                var dialogResult = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (dialogResult == true)
                {
                    ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception exp)
            {
                ExceptionHelper.HandleException(exp);
            }
        }

        /// <summary>
        /// 创建新UUT
        /// </summary>
        protected override void AddUUT(DomainModel.UUT uut)
        {
            // AddUUTPanel is handed to the dialog as its refresh callback, and after OK this
            // method also calls AddUUTPanel itself.
            RefreshUUTHandler refreshHandler = new RefreshUUTHandler(this.AddUUTPanel);
            EditUUTViewModel vm = new EditUUTViewModel(uut, refreshHandler, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false,
            };

            var dialogResult = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", vm, View, MyWindow);
            if (dialogResult == true)
            {
                // A missing resolution only triggers a warning, and the UUT is still added.
                if (!vm.UUT.Resolution.HasValue)
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
                // In batch mode one panel is added for each UUT in BatchUUTList, and an empty or
                // null list adds nothing.
                if (!vm.IsBatchMode)
                {
                    AddUUTPanel(vm.UUT);
                }
                else
                {
                    if (vm.BatchUUTList != null && vm.BatchUUTList.Count > 0)
                    {
                        foreach (var u in vm.BatchUUTList)
                        {
                            AddUUTPanel(u);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a panel tied to this program view model without adding it to UUTTestPanels.
        /// </summary>
        public override Cal2.Wpf.Modules.TestProgramBase.ViewModels.UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            CircuitDetectorTestPanelViewModel vm = new CircuitDetectorTestPanelViewModel(uutInfo, TestConfiguration, this);
            return vm;
        }


        /// <summary>
        /// Unlike CreateUUTTestPanel, this method appends the new panel to UUTTestPanels.
        /// </summary>
        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            CircuitDetectorTestPanelViewModel uutPanel = new CircuitDetectorTestPanelViewModel(uut, TestConfiguration, this);
            UUTTestPanels.Add(uutPanel);
        }
    }

}
