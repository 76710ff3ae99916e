/*
 * Edits an RTD technical indicator that the caller passes in, working on that same object rather
 * than a copy, so any change made here is already in the caller's object. ResetDefaultArgs looks
 * up the sensor converter for the indicator's graduation type ID and writes its default range, R0
 * and a, b, c coefficients back into the indicator. OK only raises a close request with a true
 * result. IsCVD and IsCu expose whether the graduation type ID equals one fixed value or falls in
 * a fixed list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    using MetrologyBase.TechnicalIndicator;
    using MetrologyBase.Temperatures.Conversions;
    using MetrologyBase.Temperatures;
    using Windows.Mvvm;
    using Windows.Interfaces;
    using Wpf.ModuleBase;
    using Wpf.ModuleBase.Localization;

    internal class EditRTDTechnicalIndicatorViewModel : ViewModel
    {
        private RTDTechnicalIndicator _RTDTechnicalIndicator;

        public IDelegateCommand ResetDefaultArgsCommand { get; private set; }
        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// IsCu is true only when the graduation type ID is one of these four values.
        /// </summary>
        private List<int> CuList = new List<int> { 20022000, 20022010, 20022020, 20022030 };

        public EditRTDTechnicalIndicatorViewModel(RTDTechnicalIndicator RTDTI)
        {
            _RTDTechnicalIndicator = RTDTI;

            OKCommand = new DelegateCommand(OK);
            ResetDefaultArgsCommand = new DelegateCommand(ResetDefaultArgs);
        }

        public RTDTechnicalIndicator RTDTechnicalIndicator
        {
            get { return _RTDTechnicalIndicator; }
            set { SetPropertyValue(ref _RTDTechnicalIndicator, value, () => RTDTechnicalIndicator); }
        }

        public bool IsCVD
        {
            // Reads GraduationType without a null check, so the indicator and its GraduationType
            // must be set before the view binds to this.
            get { return RTDTechnicalIndicator.GraduationType.UUTTypeID == 20029999; }
        }

        public bool IsCu
        {
            get { return CuList.Contains(RTDTechnicalIndicator.GraduationType.UUTTypeID); }
        }

        private void OK()
        {
            RaiseCloseRequest(true);
        }

        private void ResetDefaultArgs()
        {
            RTDTechnicalIndicator tI = RTDTechnicalIndicator;

            // The converter is chosen by the same graduation type ID that IsCVD and IsCu test, so
            // the defaults match the sensor type being edited.
            RTDConverterBase converter = TSensorConverterHelper.GetRTDConversion(tI.GraduationType.UUTTypeID);
            // The defaults must be RTDConversionArgs; otherwise the as-cast yields null and the
            // next line throws.
            RTDConversionArgs defaultArgs = converter.GetSensorDefaultArgs() as RTDConversionArgs;

            // Range is replaced with a new TemperatureRange built from the default minimum,
            // maximum and unit.
            tI.Range = new TemperatureRange(defaultArgs.TMin, defaultArgs.TMax, defaultArgs.TUnit);
            tI.R0 = defaultArgs.R0;
            tI.a = defaultArgs.a;
            tI.b = defaultArgs.b;
            tI.c = defaultArgs.c;
        }
    }
}
