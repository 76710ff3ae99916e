/*
 * Provides the base for loop-instrument feature view models and owns the input and output electric
 * signal lists. The constructor asks the virtual builders to fill these lists, which do nothing
 * here. It then points the UUT's input and output signal objects at items in those lists. A new
 * UUT gets the first item of each list. An existing UUT's stored choice is replaced by the list
 * item with the same loop number.
 */
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeature
{
    /// <summary>
    /// 回路仪表
    /// </summary>

    public class LoopInstrumentsFeatureViewModel : ProcessInstrumentFeatureViewModel
    {
        private List<ElectricSignalUnit> _InputLoopTypeList;
        /// <summary>
        /// 输入信号列表
        /// </summary>
        public List<ElectricSignalUnit> InputLoopTypeList
        {
            get { return _InputLoopTypeList; }
            set { SetPropertyValue(ref _InputLoopTypeList, value, "InputLoopTypeList"); }
        }

        private List<ElectricSignalUnit> _OutputLoopTypeList;
        /// <summary>
        /// 输出信号列表
        /// </summary>
        public List<ElectricSignalUnit> OutputLoopTypeList
        {
            get { return _OutputLoopTypeList; }
            set { SetPropertyValue(ref _OutputLoopTypeList, value, "OutputLoopTypeList"); }
        }

        public LoopInstrumentsFeatureViewModel(EditUUTViewModel dutWindowVM, DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            // These are virtual, so a derived override runs here, before the derived constructor
            // body; fields set by derived initializers are already in place.
            GetInputLoopTypeList();
            GetOutputLoopTypeList();

            if (uut.IsNew)
            {
                // A list left null or empty by the builders is skipped, and the UUT's signal
                // object is not touched.
                if (InputLoopTypeList != null && InputLoopTypeList.Count > 0)
                {
                    UUT.Pro_InputEleSignalObject = InputLoopTypeList[0];
                }

                if (OutputLoopTypeList != null && OutputLoopTypeList.Count > 0)
                    UUT.Pro_OutputEleSignalObject = OutputLoopTypeList[0];
            }
            else
            {
                if (InputLoopTypeList != null && InputLoopTypeList.Count > 0)
                {
                    // Re-selects by matching loop number; if no item matches, the signal object
                    // becomes null.
                    UUT.Pro_InputEleSignalObject = InputLoopTypeList.FirstOrDefault(T => T.ADT31XItemAppNumber_Loop == uut.Pro_InputEleSignalObject.ADT31XItemAppNumber_Loop);

                }

                if (OutputLoopTypeList != null && OutputLoopTypeList.Count > 0)
                {
                    UUT.Pro_OutputEleSignalObject = OutputLoopTypeList.FirstOrDefault(T => T.ADT31XItemAppNumber_Loop == uut.Pro_OutputEleSignalObject.ADT31XItemAppNumber_Loop);
                }
            }
        }

        /// <summary>
        /// Empty here; when not overridden, the list stays null and the constructor's checks skip
        /// it.
        /// </summary>
        public virtual void GetInputLoopTypeList()
        {
        }

        public virtual void GetOutputLoopTypeList()
        {
        }
    }
}
