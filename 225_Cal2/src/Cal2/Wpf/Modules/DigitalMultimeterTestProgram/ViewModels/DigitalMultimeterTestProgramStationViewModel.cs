/*
 * Station-level view model for digital-multimeter testing. It builds the multimeter calibration
 * profile from a UUT's stored bytes. It also offers a command that edits the UUT's multimeter
 * model in a dialog, then pushes the edited profile into the test configuration and the UUT panel.
 */
using Cal2.Core.Extensions;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Electrical;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels.Electrical;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.DigitalMultimeterTestProgram.ViewModels
{
    public class DigitalMultimeterTestProgramStationViewModel : ElectricalTestProgramStationViewModel
    {
        public IDelegateCommand EditUUTCalProfileCommand { get; private set; }

        public DigitalMultimeterTestProgramStationViewModel(ElectricalTestProgramBaseViewModel pressureTestProgram)
            : base(pressureTestProgram)
        {
            // Both constructors wire the same edit command.
            EditUUTCalProfileCommand = new DelegateCommand(EditUUTCalProfile);
        }

        public DigitalMultimeterTestProgramStationViewModel(ElectricalTestProgramBaseViewModel pressureTestProgram, AutoReaderViewModel autoReader)
            : base(pressureTestProgram, autoReader)
        {
            EditUUTCalProfileCommand = new DelegateCommand(EditUUTCalProfile);
        }

        protected override CalibrationProfileBase CreateCalibrationProfile(DomainModel.UUT uut, CalibrationProfileBase profile)
        {
            DigitalMultimeterCalibrationProfile newProfile = new DigitalMultimeterCalibrationProfile();
            // A UUT with no stored profile data gets a new empty profile. Stored data is
            // binary-deserialized, and data of another type becomes null through the as cast.
            if (uut.CalProfileData != null)
            {
                newProfile = SerializerFactory.BinaryDeserialize(uut.CalProfileData) as DigitalMultimeterCalibrationProfile;
            }
            return newProfile;
        }

        void EditUUTCalProfile()
        {
            // The dialog edits a clone, so cancelling leaves the station's UUT untouched.
            DomainModel.UUT selectedUUT = UUT.Clone<DomainModel.UUT>();
            OperatorMultimeterModelViewModel dialog = new OperatorMultimeterModelViewModel(ItemOperationType.Edit, selectedUUT);
            bool? dialogResult = _uiVisualizer.ShowDialog(dialog.View, dialog, this);
            // Only an explicit true result applies the edit; false or null discards it.
            if (dialogResult.HasValue && dialogResult.Value == true)
            {
                object obj = SerializerFactory.BinaryDeserialize(dialog.UUT.CalProfileData);
                if (obj is DigitalMultimeterCalibrationProfile profile)
                {
                    // Profile info is copied into the test configuration's profile only if one
                    // exists, while the panel is updated either way.
                    if (TestProgramViewModel.TestConfiguration.Profile != null)
                    {
                        SetInfoFromCalibrationProfile(profile, TestProgramViewModel.TestConfiguration.Profile);
                    }

                    UpdateUUTPanel(profile);
                }
            }
        }

        public override void UpdateUUTInfo(DomainModel.UUT uut, bool checkDutInfo = true, bool copyOtherInfo = false, bool isAutoGenerateModel = true)
        {
            base.UpdateUUTInfo(uut, checkDutInfo, copyOtherInfo, isAutoGenerateModel);

            // After the base update, the model ID is copied as well; a null uut changes nothing in
            // this method.
            if (uut != null)
            {
                UUT.ModelID = uut.ModelID;
            }
        }
    }
}
