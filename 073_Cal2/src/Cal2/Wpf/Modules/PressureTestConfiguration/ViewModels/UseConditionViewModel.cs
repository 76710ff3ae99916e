/*
 * Holds the service condition chosen for a UUT, along with the list it is chosen from. The
 * constructor picks the list first, giving locomotive pressure gauges their own list. It then
 * preselects the gauge's stored condition by matching IDs, and OKCommand closes through
 * RaiseCloseRequest.
 */
using System.Collections.Generic;
using System.Linq;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    public class UseConditionViewModel : ViewModel
    {

        #region Property
        /// <summary>
        /// This is the starting selection. It is kept when the UUT passed in is null or is not a
        /// PressureGaugeInfo.
        /// </summary>
        private ServiceConditionType _ServiceCondition = Cal2.DomainModel.ServiceConditionType.InServiceCalibration;

        public ServiceConditionType ServiceCondition
        {
            get { return _ServiceCondition; }
            set { SetPropertyValue(ref _ServiceCondition, value, "ServiceCondition"); }

        }

        private List<ServiceConditionType> _ServiceConditionList;

        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { SetPropertyValue(ref _ServiceConditionList, value, "ServiceConditionList"); }
        }

        #endregion Property

        public UseConditionViewModel(UUTBaseInfo uutInfo)
        {
            OKCommand = new DelegateCommand(OK);

            // A null UUT or null UUTType falls through to the general list. Only the locomotive
            // pressure gauge type ID selects the locomotive list.
            if (uutInfo != null && uutInfo.UUTType != null && uutInfo.UUTType.UUTTypeID == UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE)
            {
                ServiceConditionList = ServiceConditionType.GetServiceConditionType_Locomotive();
            }
            else
            {
                ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            }

            // This must run after ServiceConditionList is set, because the lookup searches that
            // list by ID.
            if (uutInfo != null && uutInfo is PressureGaugeInfo)
            {
                // If no entry's ID matches, FirstOrDefault returns the element type's default
                // value, which replaces the InServiceCalibration starting value.
                ServiceCondition = ServiceConditionList.FirstOrDefault(t => t.ID == (uutInfo as PressureGaugeInfo).ServiceCondition.ID);
            }
            
        }

        #region Command
        public Cal2.Windows.Interfaces.IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// OK does no checking or saving. The selection stays in ServiceCondition.
        /// </summary>
        private void OK()
        {

            RaiseCloseRequest(true);
        }
        #endregion Command

    }
}
