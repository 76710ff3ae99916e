/*
 * Backs the differential-gap tolerance dialog. The constructor takes the given test data, turns it
 * into data with BuildData, and builds TestData from that data with LoadData. It then runs
 * DataMapping on the result and turns the pressure switch's RegulateDifferentGap setting into the
 * bindable IsRegulateDifferentGap flag. The flag is read from the test data only once, at
 * construction. The OK and Cancel commands write nothing back. They only raise a close request
 * with true or false.
 */
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Windows.UI;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using System.IO.Ports;
using System.Windows;
using System.ComponentModel.Composition;
using Cal2.Core.Services;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration;
using Cal2.Device.Interfaces;
using UUT = Cal2.DomainModel.UUT;
using Signal = Cal2.DomainModel.Signal;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel;

namespace Cal2.Wpf.Modules.DataCenter.Controls
{
    public class EditToleranceOfDifferentialGapViewModel : ViewModel
    {
        private TestDataBase _TestData;
        /// <summary>
        /// 背景测试数据
        /// </summary>
        public TestDataBase TestData
        {
            get { return _TestData; }
            set { SetPropertyValue(ref _TestData, value, "TestData"); }
        }


        private bool _IsRegulateDifferentGap;
        public bool IsRegulateDifferentGap
        {
            get { return _IsRegulateDifferentGap; }
            set { SetPropertyValue(ref _IsRegulateDifferentGap, value, "IsRegulateDifferentGap"); }
        }


        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }


        #region UIVisualizer

        [Import]
        private IUIVisualizer _uiVisualizer = null;

        #endregion


        /// <summary>
        /// 数据构造函数
        /// </summary>
        /// <param name="data"></param>
        public EditToleranceOfDifferentialGapViewModel(TestDataBase data)
        {
            this.OKCommand = new DelegateCommand(this.Save);
            this.CancelCommand = new DelegateCommand(this.Cancel);

            // TestData is whatever LoadData produces from the BuildData output, not the reference
            // passed in. The null check on the next line shows LoadData can return null.
            var datas = data.BuildData();
            this.TestData = TestDataBase.LoadData(datas);
            if (this.TestData != null) this.TestData.DataMapping();

            // The as-cast yields null when the UUT info is not a PressureSwitchInfo.
            PressureSwitchInfo switchInfo = this.TestData.UUTInfo as PressureSwitchInfo;

            // Only RegulateType.Regulate sets the flag. Every other value clears it.
            if (switchInfo.RegulateDifferentGap == RegulateType.Regulate) this.IsRegulateDifferentGap = true;
            else this.IsRegulateDifferentGap = false;
        }

        /// <summary>
        /// Closes the dialog with a true result. TestData and IsRegulateDifferentGap are left as
        /// they are for whoever opened the dialog.
        /// </summary>
        private void Save()
        {
            RaiseCloseRequest(true);

        }

        private void Cancel()
        {
            RaiseCloseRequest(false);
        }
    }
}
