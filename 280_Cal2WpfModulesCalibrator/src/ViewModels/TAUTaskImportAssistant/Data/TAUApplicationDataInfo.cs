/*
 * Builds a display row for an importable TAU application file. It adds three things to the shared
 * file fields: the application type, its numeric enum value, and a display name found by reverse
 * lookup in the kind-selection view model's application and sensor dictionaries.
 */
using System.Linq;
using Cal2.Core;
using Cal2.DomainModel; 
using Selbera.Comm.Data.TAU;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TAUTaskImportAssistant.Data
{
    public class TAUApplicationDataInfo : TAUFileInfoBase
    { 
        public TAUApplicationDataInfo()
        {

        }

        public TAUApplicationDataInfo(FileResultItem fileInfo)
            : base(fileInfo)
        {
            ApplicationType = fileInfo.ApplicationType;
            // Keeps the enum's underlying integer next to the enum itself. It is set once here and
            // is not updated when ApplicationType later changes.
            ApplicationValue = (int)fileInfo.ApplicationType;
            // Looks up the name by value: application types are checked before sensor types, and
            // the first matching key wins. If neither dictionary holds the type, ApplicationName
            // stays null.
            if (TAUTaskKindSelectViewModel.DicApplicationType.ContainsValue(ApplicationType))
                ApplicationName = TAUTaskKindSelectViewModel.DicApplicationType.FirstOrDefault(t => t.Value == ApplicationType).Key;
            else if (TAUTaskKindSelectViewModel.DicSensorType.ContainsValue(ApplicationType))
                ApplicationName = TAUTaskKindSelectViewModel.DicSensorType.FirstOrDefault(t => t.Value == ApplicationType).Key;
        }

        private ApplicationTypes _ApplicationType;
        public ApplicationTypes ApplicationType
        {
            get { return _ApplicationType; }
            set
            {
                SetPropertyValue(ref _ApplicationType, value, () => ApplicationType);
            }
        }
        private int _ApplicationValue;
        public int ApplicationValue
        {
            get { return _ApplicationValue; }
            set
            {
                SetPropertyValue(ref _ApplicationValue, value, () => ApplicationValue);
            }
        }

        private string _ApplicationName;
        public string ApplicationName
        {
            get { return _ApplicationName; }
            set
            {
                SetPropertyValue(ref _ApplicationName, value, () => ApplicationName);
            }
        }
    }
}
