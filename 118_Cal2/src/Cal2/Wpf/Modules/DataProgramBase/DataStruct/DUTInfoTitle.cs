/*
 * Bindable title data for a DUT: a title string, the unit of the DUT's output signal, and the UUT
 * base information it describes, each set through SetPropertyValue.
 */
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.DataProgramBase.DataStruct
{
    public class DUTInfoTitle : SimpleViewModel
    {
        string _Title;
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                SetPropertyValue(ref _Title, value, () => this.Title);
            }
        }

        /// <summary>
        /// The member name is spelled "Singal"; bindings must use this exact name.
        /// </summary>
        string _DUTOutputSingalUnit;
        public string DUTOutputSingalUnit
        {
            get
            {
                return _DUTOutputSingalUnit;
            }
            set
            {
                SetPropertyValue(ref _DUTOutputSingalUnit, value, () => this.DUTOutputSingalUnit);
            }
        }

        UUTBaseInfo _UUTInfo;
        public UUTBaseInfo UUTInfo
        {
            get
            {
                return _UUTInfo;
            }
            set
            {
                SetPropertyValue(ref _UUTInfo, value, () => this.UUTInfo);
            }
        }
    }
}
