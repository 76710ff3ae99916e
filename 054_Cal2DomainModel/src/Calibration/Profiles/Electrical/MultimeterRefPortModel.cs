/*
 * A bindable, serializable view of a reference meter port, built from a device-level
 * MultimeterRefPort and duplicated with Clone. It carries the port's ID, name, supported gear IDs
 * and range limits, plus UI state for selection and plugging. Only ID, Name, IsSelected and
 * IsPluged raise change notifications. The other setters write their field silently, so bound
 * views are not told when those change.
 */
using Cal2.Device.Base.Multimeters;
using System;
using System.Collections.Generic;
using Cal2.Windows.Mvvm;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.Profiles.Electrical
{
    [Serializable]
    public class MultimeterRefPortModel : SimpleViewModel
    {

        /// <summary>
        /// 标准表端口对象id
        /// </summary>
        private byte _ID;

        public byte ID
        {
            get { return _ID; }
            set { SetPropertyValue(ref _ID, value, () => ID); }
        }

        /// <summary>
        /// 标准表端口名称
        /// </summary>
        private string _Name;

        public string Name
        {
            get { return _Name; }
            set { SetPropertyValue(ref _Name, value, () => Name); }
        }

        /// <summary>
        /// When built from a device port, this holds that port's own list instance, so changes to
        /// the list are seen through both objects.
        /// </summary>
        List<int> _GearIDs;

        public List<int> GearIDs
        {
            get { return _GearIDs; }
            set { _GearIDs = value; }
        }

        /// <summary>
        /// true:端口是否被选中
        /// </summary>
        private bool _IsSelected;

        public bool IsSelected
        {
            get { return _IsSelected; }
            set { SetPropertyValue(ref _IsSelected, value, () => IsSelected); }
        }

        /// <summary>
        /// Not taken from the source port; it is false after either constructor and after Clone.
        /// </summary>
        private bool _IsPluged = false;

        public bool IsPluged
        {
            get { return _IsPluged; }
            set { SetPropertyValue(ref _IsPluged, value, () => IsPluged); }
        }

        private bool _IsCom;

        public bool IsCom
        {
            get { return _IsCom; }
            set { _IsCom = value; }
        }

        private bool _IsEnable;

        public bool IsEnable
        {
            get { return _IsEnable; }
            set { _IsEnable = value; }
        }

        private bool _IsLimitRange = false;

        public bool IsLimitRange
        {
            get { return _IsLimitRange; }
            set { _IsLimitRange = value; }
        }

        private List<int> _LimitGearIDs = null;

        public List<int> LimitGearIDs
        {
            get { return _LimitGearIDs; }
            set { _LimitGearIDs = value; }
        }

        private PhysicalQuantityRange _LimitRange = null;

        public PhysicalQuantityRange LimitRange
        {
            get { return _LimitRange; }
            set { _LimitRange = value; }
        }

        #region Constructors
        public MultimeterRefPortModel() { }
        /// <summary>
        /// 根据标准表端口创建
        /// </summary>
        /// <param name="multimeterPort"></param>
        public MultimeterRefPortModel(MultimeterRefPort multimeterPort)
        {
            if (multimeterPort == null)
                throw new ArgumentNullException("multimeterPort");

            // Fields are written directly, so construction raises no change notifications.
            // IsSelected starts false and IsPluged keeps its false default.
            _ID = multimeterPort.ID;
            _Name = multimeterPort.Name;
            _GearIDs = multimeterPort.GearIDs;
            _IsCom = multimeterPort.IsCom;
            _IsEnable = multimeterPort.IsEnable;
            _IsSelected = false;
            _IsLimitRange = multimeterPort.IsLimitRange;
            _LimitGearIDs = multimeterPort.LimitGearIDs;
            _LimitRange = multimeterPort.LimitRange;
        }
        #endregion

        public static MultimeterRefPortModel Clone(MultimeterRefPortModel multimeterPortModel)
        {
            // The copy starts unselected and unplugged whatever the source state. GearIDs,
            // LimitGearIDs and LimitRange are assigned by reference, so editing one of those lists
            // changes both models. A null argument throws NullReferenceException.
            return new MultimeterRefPortModel()
            {
                ID = multimeterPortModel.ID,
                Name = multimeterPortModel.Name,
                GearIDs = multimeterPortModel.GearIDs,
                IsCom = multimeterPortModel.IsCom,
                IsEnable = multimeterPortModel.IsEnable,
                IsSelected = false,
                LimitRange = multimeterPortModel.LimitRange,
                IsLimitRange = multimeterPortModel.IsLimitRange,
                LimitGearIDs = multimeterPortModel.LimitGearIDs,
                IsPluged = false
            };
        }
    }
}
