/*
 * Holds ten independent on/off flags, one per DUT field on the formal measurement screen, which a
 * view can bind to in order to decide which fields to show. Every flag starts as true, so all
 * fields appear until something sets a flag to false. Each property reads its private backing
 * field directly and writes through the base class's SetPropertyValue. That call is given the
 * field by reference, the new value and a lambda naming the property itself.
 */
using Cal2.Windows;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.BaseData.ViewModels
{
    /// <summary>
    ///     检测界面（正式测量界面）的DUT字段的显示属性ViewModel
    /// </summary>
    public class StationSelectionDUTFieldVisibilityState : ViewModel
    {
        #region 属性

        /// <summary>
        /// 委托证书编号属性可见性
        /// </summary>
        private bool _ConsignationNoVisibility = true;

        /// <summary>
        /// 委托证书编号属性可见性
        /// </summary>
        public bool ConsignationNoVisibility
        {
            get
            {
                // Hands out a plain bool rather than a WPF Visibility value, so turning true or
                // false into shown or collapsed happens outside this class.
                return _ConsignationNoVisibility;
            }
            set
            {
                // The field is passed by ref, which lets the base class write it in place. The
                // getter reads only this field, so whatever SetPropertyValue leaves in it is what
                // the next read returns.
                SetPropertyValue(ref _ConsignationNoVisibility, value, () => ConsignationNoVisibility);
            }
        }

        /// <summary>
        /// 样本编号属性可见性
        /// </summary>
        private bool _SampleNoVisibility = true;

        /// <summary>
        /// 样本编号属性可见性
        /// </summary>
        public bool SampleNoVisibility
        {
            get
            {
                return _SampleNoVisibility;
            }
            set
            {
                // No code links this flag to the others, so setting SampleNoVisibility to false
                // leaves ConsignationNoVisibility and DUTNoVisibility as they were.
                SetPropertyValue(ref _SampleNoVisibility, value, () => SampleNoVisibility);
            }
        }

        /// <summary>
        /// DUT编号属性可见性
        /// </summary>
        private bool _DUTNoVisibility = true;

        /// <summary>
        /// DUT编号属性可见性
        /// </summary>
        public bool DUTNoVisibility
        {
            get
            {
                return _DUTNoVisibility;
            }
            set
            {
                SetPropertyValue(ref _DUTNoVisibility, value, () => DUTNoVisibility);
            }
        }

        /// <summary>
        /// 委托方属性可见性
        /// </summary>
        private bool _CustomerVisibility = true;

        /// <summary>
        /// 委托方属性可见性
        /// </summary>
        public bool CustomerVisibility
        {
            get
            {
                return _CustomerVisibility;
            }
            set
            {
                SetPropertyValue(ref _CustomerVisibility, value, () => CustomerVisibility);
            }
        }

        /// <summary>
        /// DUT名称属性可见性
        /// </summary>
        private bool _DUTNameVisibility = true;

        /// <summary>
        /// DUT名称属性可见性
        /// </summary>
        public bool DUTNameVisibility
        {
            get
            {
                return _DUTNameVisibility;
            }
            set
            {
                // The lambda must name the property being set; copying a setter and forgetting to
                // change the lambda would hand the base class the wrong property name.
                SetPropertyValue(ref _DUTNameVisibility, value, () => DUTNameVisibility);
            }
        }

        /// <summary>
        ///  资产编号属性可见性
        /// </summary>
        private bool _FactoryNoVisibility = true;

        ///<summary>
        /// 资产编号属性可见性
        ///</summary>
        public bool FactoryNoVisibility
        {
            get
            {
                return _FactoryNoVisibility;
            }
            set
            {
                SetPropertyValue(ref _FactoryNoVisibility, value, () => FactoryNoVisibility);
            }
        }

        /// <summary>
        ///  制造商属性可见性
        /// </summary>
        private bool _ManufacturerVisibility = true;

        ///<summary>
        /// 制造商属性可见性
        ///</summary>
        public bool ManufacturerVisibility
        {
            get
            {
                return _ManufacturerVisibility;
            }
            set
            {
                SetPropertyValue(ref _ManufacturerVisibility, value, () => ManufacturerVisibility);
            }
        }

        /// <summary>
        ///  DUT型号属性可见性
        /// </summary>
        private bool _DUTModelVisibility = true;

        ///<summary>
        /// DUT型号属性可见性
        ///</summary>
        public bool DUTModelVisibility
        {
            get
            {
                return _DUTModelVisibility;
            }
            set
            {
                SetPropertyValue(ref _DUTModelVisibility, value, () => DUTModelVisibility);
            }
        }

        /// <summary>
        ///  备用一属性可见性
        /// </summary>
        private bool _ReserveNoOneVisibility = true;

        ///<summary>
        /// 备用一属性可见性
        ///</summary>
        public bool ReserveNoOneVisibility
        {
            get
            {
                return _ReserveNoOneVisibility;
            }
            set
            {
                // The two reserve flags follow the same pattern, and their true default means the
                // spare fields also show until turned off.
                SetPropertyValue(ref _ReserveNoOneVisibility, value, () => ReserveNoOneVisibility);
            }
        }

        /// <summary>
        /// 备用二属性可见性
        /// </summary>
        private bool _ReserveNoTwoVisibility = true;

        ///<summary>
        /// 备用二属性可见性
        ///</summary>
        public bool ReserveNoTwoVisibility
        {
            get
            {
                return _ReserveNoTwoVisibility;
            }
            set
            {
                // Like the other setters, this one accepts any bool without checks. Writing the
                // value it already holds still reaches SetPropertyValue, and whether that repeat
                // is ignored is up to the base class.
                SetPropertyValue(ref _ReserveNoTwoVisibility, value, () => ReserveNoTwoVisibility);
            }
        }

        #endregion 属性
    }
}
