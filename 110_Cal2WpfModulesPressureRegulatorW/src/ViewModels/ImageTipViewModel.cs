/*
 * Backs a dialog that shows one instruction picture and a titled list of localized step lines,
 * with OK and Cancel commands that close it with true or false. A constructor or
 * SetExerciseTipInfo picks a picture from the gauge layout and the open or closed state, then asks
 * a FlowmeterPushStep factory for the matching title and steps. FlowmeterPushStep is a plain
 * holder, and each of its static factories builds a fresh instance from LanguageHelper lookups.
 * The parameterless constructor sets neither picture nor steps, so both stay null until
 * SetExerciseTipInfo is called.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.PressureRegulatorWithFlowmeterTestProgram.ViewModels
{
    public class ImageTipViewModel : ViewModel
    {
        /// <summary>
        /// Both commands are created by every constructor; OK reports true through
        /// RaiseCloseRequest and Cancel reports false.
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }

        private String _ViewKey;
        /// <summary>
        /// Every constructor sets this to the same fixed view name. The literal passed to
        /// SetPropertyValue matches the property name, as it does for the other properties.
        /// </summary>
        public String ViewKey
        {
            get { return _ViewKey; }
            set { SetPropertyValue(ref _ViewKey, value, "ViewKey"); }
        }

        #region 文本提示信息
        // 图片ImageSource
        private ImageSource _TipImageSource;
        /// <summary>
        /// Null until LoadTipImage succeeds, and set back to null if loading fails.
        /// </summary>
        public ImageSource TipImageSource
        {
            get { return _TipImageSource; }
            set { SetPropertyValue(ref _TipImageSource, value, "TipImageSource"); }
        }

        // 步骤列表
        private FlowmeterPushStep _PushStep;
        /// <summary>
        /// Null after the parameterless constructor until SetExerciseTipInfo runs.
        /// </summary>
        public FlowmeterPushStep PushStep
        {
            get { return _PushStep; }
            set { SetPropertyValue(ref _PushStep, value, "PushStep"); }
        }

        #endregion
        /// <summary>
        /// Open state gives the flowmeter steps and closed state gives the pressure-gauge steps,
        /// and isLow is read only when there are two gauges and the state is closed. For example,
        /// (true, false, true) loads TwoGaugesClose.png with the three low-pressure lines, while
        /// (false, false, true) loads OneGaugeClose.png with the two single-gauge lines and ignores
        /// isLow.
        /// </summary>
        public ImageTipViewModel(bool isTwoGauge, bool isOpen, bool isLow)
        {
            ViewKey = "Cal2.Wpf.Modules.PressureRegulatorWithFlowmeterTestProgram.Controls.ImageTipView";
            OKCommand = new DelegateCommand(OnOK);
            CancelCommand = new DelegateCommand(OnCancel);
            if (isTwoGauge)
            {
                if (isOpen)
                {
                    LoadTipImage("pack://application:,,,/Cal2;component/Images/TwoGaugesOpen.png");
                    // The double-gauge list is the single-gauge flowmeter list with one extra line
                    // in front, four lines in all.
                    PushStep = FlowmeterPushStep.GetFlowmeterDoubleGaugeStep();
                }
                else
                {
                    LoadTipImage("pack://application:,,,/Cal2;component/Images/TwoGaugesClose.png");
                    if (isLow)
                    {
                        PushStep = FlowmeterPushStep.GetLowPressureGaugeStep();
                    }
                    else
                        PushStep = FlowmeterPushStep.GetHighPressureGaugeStep();
                }
            }
            else
            {
                if (isOpen)
                {
                    LoadTipImage("pack://application:,,,/Cal2;component/Images/OneGaugeOpen.png");
                    PushStep = FlowmeterPushStep.GetFlowmeterSingleGaugeStep();
                }
                else
                {
                    LoadTipImage("pack://application:,,,/Cal2;component/Images/OneGaugeClose.png");
                    PushStep = FlowmeterPushStep.GetSinglePressureGaugeStep();
                }
            }
        }

        /// <summary>
        /// Picks the closed picture with the over steps for one gauge or for two.
        /// </summary>
        public ImageTipViewModel(bool isTwoGauge)
        {
            ViewKey = "Cal2.Wpf.Modules.PressureRegulatorWithFlowmeterTestProgram.Controls.ImageTipView";
            OKCommand = new DelegateCommand(OnOK);
            CancelCommand = new DelegateCommand(OnCancel);
            if (isTwoGauge)
            {
                LoadTipImage("pack://application:,,,/Cal2;component/Images/TwoGaugesClose.png");
                PushStep = FlowmeterPushStep.GetTwoPressureGaugeOverStep();
            }
            else
            {
                LoadTipImage("pack://application:,,,/Cal2;component/Images/OneGaugeClose.png");
                PushStep = FlowmeterPushStep.GetSinglePressureGaugeOverStep();
            }
        }

        /// <summary>
        /// Only sets the view name and the commands; the caller fills in picture and steps later.
        /// </summary>
        public ImageTipViewModel()
        {
            ViewKey = "Cal2.Wpf.Modules.PressureRegulatorWithFlowmeterTestProgram.Controls.ImageTipView";
            OKCommand = new DelegateCommand(OnOK);
            CancelCommand = new DelegateCommand(OnCancel);
        }

        /// <summary>
        /// Can follow any constructor and replaces both picture and steps with the exercise set. It
        /// uses the same closed pictures as the over steps.
        /// </summary>
        public void SetExerciseTipInfo(bool isTwoGauge)
        {
            if (isTwoGauge)
            {
                LoadTipImage("pack://application:,,,/Cal2;component/Images/TwoGaugesClose.png");
                PushStep = FlowmeterPushStep.GetTwoPressureGaugeExerciseStep();
            }
            else
            {
                LoadTipImage("pack://application:,,,/Cal2;component/Images/OneGaugeClose.png");
                PushStep = FlowmeterPushStep.GetSinglePressureGaugeExerciseStep();
            }
        }

        /// <summary>
        /// The properties are set between BeginInit and EndInit, and the bitmap loads with those
        /// settings when EndInit runs.
        /// </summary>
        private void LoadTipImage(string imageUri)
        {
            try
            {
                BitmapImage tipImageSource = new BitmapImage();
                tipImageSource.BeginInit();
                tipImageSource.UriSource = new Uri(imageUri, UriKind.Absolute);
                // OnLoad reads the whole image into memory at EndInit, so nothing is read later
                // when the view draws it.
                tipImageSource.CacheOption = BitmapCacheOption.OnLoad;
                // Only the width is given, so WPF scales the height to keep the aspect ratio: a
                // 920×600 picture decodes to 460×300.
                tipImageSource.DecodePixelWidth = 460;
                tipImageSource.EndInit();
                // Freezing makes the bitmap read-only, which lets it be used from other threads.
                tipImageSource.Freeze();
                TipImageSource = tipImageSource;
            }
            catch
            {
                // Any failure, such as a bad URI or a missing resource, leaves no picture instead
                // of throwing out of the constructor.
                TipImageSource = null;
            }
        }

        private void OnOK()
        {
            this.RaiseCloseRequest(true);
        }

        private void OnCancel()
        {
            this.RaiseCloseRequest(false);
        }
    }

    /// <summary>
    /// Holds the text for one dialog; each factory below returns a new instance with its own list.
    /// </summary>
    public class FlowmeterPushStep
    {
        public String Title { get; set; }

        /// <summary>
        /// One entry per displayed step line, in display order.
        /// </summary>
        public List<String> Contents { get; set; }
        public CalibrationType CalType { get; set; }

        /// <summary>
        /// Two lines: pressure-gauge calibration steps 1 and 2.
        /// </summary>
        public static FlowmeterPushStep GetSinglePressureGaugeStep()
        {
            return new FlowmeterPushStep()
            {
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_CALPRESSURE_TITLE"),
                Contents = new List<string> { LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_CALPRESSURE_STEP1"), 
                                LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_CALPRESSURE_STEP2") }
            };
        }

        /// <summary>
        /// Three flowmeter lines; GetFlowmeterDoubleGaugeStep reuses them after its added first
        /// line.
        /// </summary>
        public static FlowmeterPushStep GetFlowmeterSingleGaugeStep()
        {
            return new FlowmeterPushStep()
            {
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_CALFLOWMETER_TITLE"),
                Contents = new List<string> { LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_CALFLOWMETER_STEP1"), 
                                 LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_CALFLOWMETER_STEP2"), 
                                LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_CALFLOWMETER_STEP3") }
            };
        }

        public static FlowmeterPushStep GetFlowmeterDoubleGaugeStep()
        {
            return new FlowmeterPushStep()
            {
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_CALFLOWMETER_TITLE"),
                Contents = new List<string> { LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_CALFLOWMETER_STEPADD"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_CALFLOWMETER_STEP1"), 
                                 LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_CALFLOWMETER_STEP2"), 
                                LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_CALFLOWMETER_STEP3") }
            };
        }

        /// <summary>
        /// Three high-pressure lines, whose first and third are reused by the two-gauge over and
        /// exercise sets.
        /// </summary>
        public static FlowmeterPushStep GetHighPressureGaugeStep()
        {
            return new FlowmeterPushStep()
            {
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_CALHIGHPRESSURE_TITLE"),
                Contents = new List<string> { LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_CALHIGHPRESSURE_STEP1"), 
                                LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_CALHIGHPRESSURE_STEP2"),
                                LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_CALHIGHPRESSURE_STEP3")}
            };
        }

        /// <summary>
        /// Three low-pressure lines under their own title.
        /// </summary>
        public static FlowmeterPushStep GetLowPressureGaugeStep()
        {
            return new FlowmeterPushStep()
            {
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_CALLOWPRESSURE_TITLE"),
                Contents = new List<string> { LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_CALLOWPRESSURE_STEP1"), 
                                LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_CALLOWPRESSURE_STEP2"),
                                LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_CALLOWPRESSURE_STEP3")}
            };
        }

        /// <summary>
        /// Mixes keys: high-pressure steps 1 and 3 around the over step 2, under the over title.
        /// </summary>
        public static FlowmeterPushStep GetTwoPressureGaugeOverStep()
        {
            return new FlowmeterPushStep()
            {
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_OVER_TITLE"),
                Contents = new List<string> { LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_CALHIGHPRESSURE_STEP1"), 
                                LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_OVER_STEP2"),
                                LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_CALHIGHPRESSURE_STEP3")}
            };
        }

        /// <summary>
        /// Pressure step 1 followed by the over step 2.
        /// </summary>
        public static FlowmeterPushStep GetSinglePressureGaugeOverStep()
        {
            return new FlowmeterPushStep()
            {
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_OVER_TITLE"),
                Contents = new List<string> { LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_CALPRESSURE_STEP1"), 
                                LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_OVER_STEP2") }
            };
        }

        /// <summary>
        /// Same three lines as GetTwoPressureGaugeOverStep; only the title differs.
        /// </summary>
        public static FlowmeterPushStep GetTwoPressureGaugeExerciseStep()
        {
            return new FlowmeterPushStep()
            {
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_EXERCISE"),
                Contents = new List<string> { LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_CALHIGHPRESSURE_STEP1"), 
                                LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_OVER_STEP2"),
                                LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_CALHIGHPRESSURE_STEP3")}
            };
        }

        /// <summary>
        /// Same two lines as GetSinglePressureGaugeOverStep, under the exercise title.
        /// </summary>
        public static FlowmeterPushStep GetSinglePressureGaugeExerciseStep()
        {
            return new FlowmeterPushStep()
            {
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_EXERCISE"),
                Contents = new List<string> { LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_CALPRESSURE_STEP1"), 
                                LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_STEP_OVER_STEP2") }
            };
        }
    }
}
