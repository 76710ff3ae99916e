/*
 * View model for one thermohygrometer calibration item shown on a tab page. It holds the item, its
 * tab index, the owning profile, visibility and necessity flags, and the selected calibration
 * point. The constructor builds a PropertyObserver over the item, and Dispose releases it.
 * NewPoint delegates to the item and supplies the profile's division method and cycle count.
 * Changing the selected point updates CanDeleteSetPoint.
 */
namespace Cal2.Wpf.Business.Base.ViewModels.Thermohygrometer
{
    using Cal2.Core;
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.Calibration.Profiles;
    using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer;
    using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer.Items;
    using Cal2.Windows.Mvvm;
    using System;
    using System.Linq.Expressions;
    using Selbera.Domain;

    public class TestItemViewModel : ViewModel
    {
        private ThermohygrometerCalItem _TestItem;
        /// <summary>
        /// Bound once in the constructor to the item passed in; assigning TestItem later does not
        /// rebind it.
        /// </summary>
        private PropertyObserver<ThermohygrometerCalItem> po = null;
        private int _Index;
        private bool _IsNecessary;
        /// <summary>
        /// Starts visible, while the necessity and delete flags start false.
        /// </summary>
        private bool _IsVisible = true;
        private ThermohygroGeneralCalibrationPoint _SelectedCalPoint;
        private bool _CanDeleteSetPoint;
        private ThermohygrometerCalibrationProfile _CalProfile;

        public TestItemViewModel(ThermohygrometerCalItem item, int tabPageIndex, ThermohygrometerCalibrationProfile calProfile)
        {
            this.TestItem = item;
            // TestItem is assigned first so the observer watches the item passed to this
            // constructor.
            this.po = new PropertyObserver<ThermohygrometerCalItem>(this.TestItem);
            this.Index = tabPageIndex;
            this.CalProfile = calProfile;
        }

        public ThermohygroGeneralCalibrationPoint NewPoint(double temperature, Unit tUnit, double? humidity, Unit hUnit, ThermohygroCalibrationPointType pointType)
        {
            // CalProfile must be set, since its DivisionMethod and Cycles are read here. Humidity
            // may be null for points without a humidity value.
            return this.TestItem.NewPoint(temperature, tUnit, humidity, hUnit, pointType, this.CalProfile.DivisionMethod, this.CalProfile.Cycles);
        }

        protected override void Dispose(bool isDisposing)
        {
            // Base disposal runs first. The null check plus clearing the field lets Dispose run
            // more than once without disposing the observer twice.
            base.Dispose(isDisposing);
            if (this.po != null)
            {
                this.po.Dispose();
            }
            this.po = null;
        }

        public ThermohygrometerCalItem TestItem
        {
            get
            {
                return this._TestItem;
            }
            set
            {
                base.SetPropertyValue<ThermohygrometerCalItem>(ref this._TestItem, value, () => this.TestItem);
            }
        }

        public PropertyObserver<ThermohygrometerCalItem> PropertyObserver
        {
            get
            {
                // Returns null after Dispose.
                return this.po;
            }
        }

        public int Index
        {
            get
            {
                return this._Index;
            }
            set
            {
                base.SetPropertyValue<int>(ref this._Index, value, () => this.Index);
            }
        }

        public bool IsVisible
        {
            get
            {
                return this._IsVisible;
            }
            set
            {
                base.SetPropertyValue<bool>(ref this._IsVisible, value, () => this.IsVisible);
            }
        }

        public bool IsNecessary
        {
            get
            {
                return this._IsNecessary;
            }
            set
            {
                base.SetPropertyValue<bool>(ref this._IsNecessary, value, () => this.IsNecessary);
            }
        }

        public ThermohygroGeneralCalibrationPoint SelectedCalPoint
        {
            get
            {
                return this._SelectedCalPoint;
            }
            set
            {
                // CanDeleteSetPoint changes only when SetPropertyValue reports a new value.
                // Selecting a point makes it true, and selecting null makes it false.
                if (base.SetPropertyValue<ThermohygroGeneralCalibrationPoint>(ref this._SelectedCalPoint, value, () => this.SelectedCalPoint))
                {
                    this.CanDeleteSetPoint = value != null;
                }
            }
        }

        public bool CanDeleteSetPoint
        {
            get
            {
                return this._CanDeleteSetPoint;
            }
            set
            {
                base.SetPropertyValue<bool>(ref this._CanDeleteSetPoint, value, () => this.CanDeleteSetPoint);
            }
        }

        public ThermohygrometerCalibrationProfile CalProfile
        {
            get
            {
                return this._CalProfile;
            }
            set
            {
                base.SetPropertyValue<ThermohygrometerCalibrationProfile>(ref this._CalProfile, value, "CalProfile");
            }
        }
    }
}
