/*
 * Wraps a multimeter port for binding, holding its ID, name, gear ID list, selection and plug-in
 * flags, and two plain flags. ID, Name, IsSelected and IsPluged raise change notification;
 * GearIDs, IsCom and IsEnable assign their fields without it. The constructor copies a
 * MultimeterPort and always starts unselected. Clone makes a new model that keeps the data but
 * resets selection and plug-in state.
 */
using System;

using Cal2.Device.Base.Multimeters;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.Calibration.Profiles.Electrical
{
    [Serializable]
    public class MultimeterPortModel : SimpleViewModel
    {
        private byte _ID;
        private string _Name;
        private System.Collections.Generic.List<Int32> _GearIDs;
        private Boolean _IsSelected = false;
        private Boolean _IsPluged = false;
        private bool _IsCom = false;
        private bool _IsEnable = false;

        public byte ID
        {
            get { return _ID; }
            set { SetPropertyValue(ref _ID, value, () => ID); }
        }

        public string Name
        {
            get { return _Name; }
            set { SetPropertyValue(ref _Name, value, () => Name); }
        }

        public System.Collections.Generic.List<Int32> GearIDs
        {
            get { return _GearIDs; }
            // This setter and those of IsCom and IsEnable do not raise PropertyChanged, so bound
            // views are not updated when they change.
            set { _GearIDs = value; }
        }

        public Boolean IsSelected
        {
            get { return _IsSelected; }
            set { SetPropertyValue(ref _IsSelected, value, () => IsSelected); }
        }

        public Boolean IsPluged
        {
            get { return _IsPluged; }
            set { SetPropertyValue(ref _IsPluged, value, () => IsPluged); }
        }

        public Boolean IsCom
        {
            get { return _IsCom; }
            set { _IsCom = value; }
        }

        public Boolean IsEnable
        {
            get { return _IsEnable; }
            set { _IsEnable = value; }
        }

        public MultimeterPortModel()
        {
        }

        /// <summary>
        /// 实例化MultimeterPortModel类,根据multimeterPort赋值
        /// </summary>
        /// <param name="multimeterPort">multimeterPort</param>
        public MultimeterPortModel(MultimeterPort multimeterPort)
        {
            // A null port fails at once with ArgumentNullException instead of a
            // NullReferenceException on the first field read.
            if (multimeterPort == null)
            {
                throw new ArgumentNullException("multimeterPort");
            }

            // Fields are written directly, so no change notifications fire while the object is
            // built; IsPluged keeps its default of false.
            _ID = multimeterPort.ID;
            _Name = multimeterPort.Name;
            // The list reference is shared with the port, not copied, so changes to either list
            // show in both.
            _GearIDs = multimeterPort.GearIDs;
            _IsCom = multimeterPort.IsCom;
            _IsEnable = multimeterPort.IsEnable;
            _IsSelected = false;
        }

        public static MultimeterPortModel Clone(MultimeterPortModel multimeterPortModel)
        {
            // GearIDs again shares the source's list. IsSelected and IsPluged are forced to false
            // whatever the source held.
            return new MultimeterPortModel()
            {
                ID = multimeterPortModel.ID,
                Name = multimeterPortModel.Name,
                GearIDs = multimeterPortModel.GearIDs,
                IsCom = multimeterPortModel.IsCom,
                IsEnable = multimeterPortModel.IsEnable,
                IsSelected = false,
                IsPluged = false
            };
        }
    }
}
