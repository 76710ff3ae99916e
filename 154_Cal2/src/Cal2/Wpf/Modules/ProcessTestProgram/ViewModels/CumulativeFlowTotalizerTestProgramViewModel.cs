/*
 * Runs calibration of cumulative flow totalizers by giving each unit under test its own
 * CumulativeFlowTotalizerTestPanelViewModel in UUTTestPanels. When a communicating pulse source
 * may be driven automatically, it sends the gauge's pulse settings to it; otherwise it shows the
 * operator the values to set by hand. ReadCheckSourceLiveData loops until the program finishes,
 * stops or is stopping, and publishes the check source reading and the first panel's pulse
 * frequency. Units come in through the batch dialog, the edit view (single or batch) or
 * CreateUUTTestPanel, and every path builds the same panel type.
 */
#region

using System;
using System.ComponentModel.Composition;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using Cal2.MetrologyBase;
using Cal2.Device.Interfaces.Electrics;

#endregion

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    /// <summary>
    /// MEF exports this view model under this key, and NonShared gives every import a new instance.
    /// </summary>
    [Cal2.Windows.Mvvm.ExportViewModel("Cal2ProcessCumulativeFlowTotalizerTestProgramVM")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
	public class CumulativeFlowTotalizerTestProgramViewModel : ProcessTestProgramBaseViewModel
	{
		#region Constructors

        public CumulativeFlowTotalizerTestProgramViewModel() : base()
		{
			_View = "Cal2UI_ProcessTestProgram_CumulativeFlowTotalizerView";
            IsTemperatureProcessType = false;
		}


		#endregion Constructors

		#region Public Methods

        protected override void OpenDataInputPanel()
        {
            base.OpenDataInputPanel();
        }

		/// <summary>
		/// The caller must pass a FLOWVolumeTotalizersGaugeInfo, since each cast of uutInfo is
		/// dereferenced without a null check. The method returns false only when the pulse device
		/// rejects the settings.
		/// </summary>
		public override bool AutoControlSourceOutput(UUTBaseInfo uutInfo, Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo setPoint)
		{
              bool result = true;
			  if (WorkingCheckSource != null)
              {
                  var _baseInfo = CalibrationProfile as FLOWVolumeTotalizersCalibrationProfile;

                  if (HasCommunicationCapability(WorkingCheckSource) && CanAutoOutputSource)
                  {
					  // If the device does not implement IPulse, nothing is sent and result stays
					  // true, so no manual prompt appears.
					  if (WorkingCheckSource.CommInstance is IPulse)
					  {
						 result = (WorkingCheckSource.CommInstance as IPulse).SetPluseSourceValue(((uutInfo as FLOWVolumeTotalizersGaugeInfo).PulseFrequency), (uutInfo as FLOWVolumeTotalizersGaugeInfo).Amplitude, (uutInfo as FLOWVolumeTotalizersGaugeInfo).PulseValue);						
					  }
                      if (!result)
                      {
                          // The message joins the localized error text and the manual-control
                          // text, then fills in the set point followed by its unit.
                          var mesg = string.Format(string.Format("{0},{1}", LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_AUTOCONTROLPROCESSOUTPUTERROR"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_MANUALCONTROLPROCESSOUTPUT2")), (setPoint.BindingSetPoint + setPoint.Unit));
                          SetSourceManuallyInfo(mesg);
                      }
                  }
                  else
                  {
                      var info = (uutInfo as FLOWVolumeTotalizersGaugeInfo);
                      // For example, PulseValue 100 and PulseFrequency 50 give "<pulse
                      // label>:100,<Hz label>:50HZ". This text is then placed into the localized
                      // manual-control template.
                      var mesg = string.Format("{0}:{1},{2}:{3}", LanguageHelper.Instance.GetString("LANG_PARALLELDUTMEASURETYPE_PULSE"), info.PulseValue, LanguageHelper.Instance.GetString("LANG_PARALLELDUTMEASURETYPE_HZ"), info.PulseFrequency.ToString() + "HZ");
                      mesg = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_MANUALCONTROLPROCESSOUTPUT2"), mesg);
                      SetSourceManuallyInfo(mesg);
                  }
              }

		// When no check source is assigned, no output or prompt happens and true is returned.
		return result;
		}

        public override void OnStoppingCalibration()
        {
            base.OnStoppingCalibration();
            // Every panel is cast to ProcessUUTTestPanelViewModelBase, so a panel of another type
            // would throw here.
            foreach (var panel in UUTTestPanels)
            {
                (panel as ProcessUUTTestPanelViewModelBase).OnStoppingCalibration();
            }
        }

		public override void InitializeUUTTestPanel()
		{
			base.InitializeUUTTestPanel();
            // The override below is empty, so this program sets up no multimeters for its units.
            SetUUTMultimeters();
		}

		public override void SetUUTMultimeters()
		{
		}

		public override void ReadCheckSourceLiveData()
		{
			while (true)
			{
				// The loop ends once the status is Finished, Stopping or Stopped, and runs in
				// every other state.
				if (!(this.ProgramStatus != Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Finished && this.ProgramStatus != Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Stopping) || this.ProgramStatus == Cal2.Wpf.Modules.TestProgramBase.TestProgramStatus.Stopped)
					return;
				try
				{
					// In test mode no device is read, but the loop still keeps checking the
					// status.
					if (!Cal2.Device.Base.SystemTestDevice.IsTestMode)
					{
						PhysicalQuantity pressureSource = null;

						if (WorkingCheckSource != null && !WorkingCheckSource.CommInstance.IsVirtualed)
						{
							if (WorkingCheckSource.CommInstance is IMultiSource)
							{
								if (WorkingCheckSource.CommInstance.Online)
								{
									pressureSource = (WorkingCheckSource.CommInstance as IMultiSource).GetSourceValue();
								}
								// A null or empty reading clears RealOutputSource and leaves
								// RealElectricOutputSource as it was.
								if (pressureSource == null || PhysicalQuantity.IsEmpty(pressureSource))
								{
									RealOutputSource = null;
								}
								else
								{
                                    RealOutputSource = pressureSource;
                                    // The electric output is not measured. It is taken from the
                                    // first panel's PulseFrequency in Hz, so at least one panel
                                    // must exist.
                                    RealElectricOutputSource = new PhysicalQuantity(((this.UUTTestPanels[0].UUTInfo) as FLOWVolumeTotalizersGaugeInfo).PulseFrequency,"Hz");
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					// Exceptions are logged only while the program is still running. In all cases
					// the loop keeps polling.
					if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopped && ProgramStatus != TestProgramStatus.Stopping)
					{
						Cal2Logger.Instance.Exception(ex);
					}
				}
			}
		}

		#endregion Public Methods

		#region Protected Methods

        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            CumulativeFlowTotalizerTestPanelViewModel panel = new CumulativeFlowTotalizerTestPanelViewModel(uutInfo, TestConfiguration, this);
            return panel;
        }

        protected override void BatchNewUUT()
        {
            try
            {
                var vmodel = new AddUUTViewModel(TestConfiguration);
                var ret = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vmodel);
                // ShowDialog returns a nullable bool, and only an explicit true adds the selected
                // units.
                if (ret.HasValue && ret.Value)
                {
                    ProcessAddingUUTList(vmodel.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        protected override void AddUUT(DomainModel.UUT uut)
        {
            // The edit view gets this handler so it can add panels through AddUUTPanel.
            RefreshUUTHandler handler = new RefreshUUTHandler(this.AddUUTPanel);
            var vmodel = new EditUUTViewModel(uut, handler, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false
            };
            var ret = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", vmodel, this.View, MyWindow);
            if (ret.HasValue && ret.Value)
            {
                // A missing resolution only raises a warning, and the unit is still added.
                if (!vmodel.UUT.Resolution.HasValue)
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
                if (!vmodel.IsBatchMode)
                {
                    this.AddUUTPanel(vmodel.UUT);
                }
                else
                {
                    // In batch mode each unit in the list gets its own panel, and a null or empty
                    // list adds none.
                    if (vmodel.BatchUUTList != null && vmodel.BatchUUTList.Count > 0)
                    {
                        foreach (var item in vmodel.BatchUUTList)
                        {
                            AddUUTPanel(item);
                        }

                    }
                }
            }
        }

        protected override void AddUUTPanel(Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo uut)
        {
            CumulativeFlowTotalizerTestPanelViewModel panel = new CumulativeFlowTotalizerTestPanelViewModel(uut, TestConfiguration, this);
            UUTTestPanels.Add(panel);
        }


        /// <summary>
        /// No checks are added beyond those of the base class.
        /// </summary>
        public override bool ValidUUTInfo()
        {
            if (!base.ValidUUTInfo())
            {
                return false;
            }

            return true;
        }
		#endregion Protected Methods
	}
}
