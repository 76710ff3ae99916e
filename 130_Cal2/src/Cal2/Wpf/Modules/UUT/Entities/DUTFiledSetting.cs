/*
 * Holds one shared set of flags that decide which device information fields and lists the UUT
 * screens show. Each flag is a bool property backed by a private field. Each setter calls the
 * inherited SimpleViewModel helper, passing the field by reference, the new value and an
 * expression naming the property. Views and code reach the flags through the lazily created static
 * Instance, so a change made anywhere is read by every binding to that instance. Only the device
 * number flag also depends on outside state, the global device number setting.
 */
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Mvvm;
namespace Cal2.Wpf.Modules.UUT.Entities {
    /// <summary>
    /// Inherits SetPropertyValue from SimpleViewModel, and every setter below writes its field
    /// through that helper instead of assigning it directly.
    /// </summary>
    public class DUTFiledSetting : SimpleViewModel
    {
        /// <summary>
        /// Backing store for the shared object; it stays null until Instance is first read.
        /// </summary>
        private static DUTFiledSetting _Instance;

        /// <summary>
        /// The object is created on first read and then reused, so every caller shares the same
        /// flags. No member here resets them, so they keep whatever value was last set.
        /// </summary>
        public static DUTFiledSetting Instance {
            get {
                // The class declares no constructor, so the default public one exists. Any
                // DUTFiledSetting built elsewhere with it is a separate object that bindings to
                // Instance never see.
                if(_Instance == null)
                    _Instance = new DUTFiledSetting();
                return _Instance;
            }
        }

        /// <summary>
        /// No constructor sets the fields, so every flag starts false, and each field stays hidden
        /// until something sets it true.
        /// </summary>
        private bool _DUTCategoryVisibility;
        /// <summary>
        /// 设备分类 字段可见性；
        /// </summary>
        public bool DUTCategoryVisibility {
            get {
                return this._DUTCategoryVisibility;
            }
            set {
                // The lambda must name this same property. A setter copied without changing its
                // expression would hand the helper the wrong property.
                this.SetPropertyValue<bool>(ref this._DUTCategoryVisibility, value, () => this.DUTCategoryVisibility);
            }
        }

        private bool _DUTNameVisibility;
        /// <summary>
        /// 设备名称 字段可见性
        /// </summary>
        public bool DUTNameVisibility {
            get {
                return this._DUTNameVisibility;
            }
            set {
                this.SetPropertyValue<bool>(ref this._DUTNameVisibility, value, () => this.DUTNameVisibility);
            }
        }

        private bool _CustomerVisibility;
        /// <summary>
        /// 客户编号 字段可见性
        /// </summary>
        public bool CustomerVisibility {
            get {
                return this._CustomerVisibility;
            }
            set {
                this.SetPropertyValue<bool>(ref this._CustomerVisibility, value, () => this.CustomerVisibility);
            }
        }

        private bool _ConsignationNoVisibility;
        /// <summary>
        /// 委托编号 字段可见性
        /// </summary>
        public bool ConsignationNoVisibility {
            get {
                return this._ConsignationNoVisibility;
            }
            set {
                this.SetPropertyValue<bool>(ref this._ConsignationNoVisibility, value, () => this.ConsignationNoVisibility);
            }
        }

        private bool _DUTNoVisibility;
        /// <summary>
        /// 仪表编号 字段可见性
        /// </summary>
        public bool DUTNoVisibility {
            get {
                // The getter reads the stored flag AND GlobalParam.Instance.DUTNoSetting.IsUsing.
                // With the flag set true but IsUsing false, the property still reads false; only
                // when both are true does it read true.
                return this._DUTNoVisibility && GlobalParam.Instance.DUTNoSetting.IsUsing;
            }
            set {
                // The setter stores only the local half of the condition. A later change to the
                // global IsUsing setting does not pass through this setter.
                this.SetPropertyValue<bool>(ref this._DUTNoVisibility, value, () => this.DUTNoVisibility);
            }
        }

        private bool _DUTModelVisibility;
        /// <summary>
        /// 型号/规格编号 字段可见性
        /// </summary>
        public bool DUTModelVisibility {
            get {
                // Unlike DUTNoVisibility, this getter and all the remaining getters return the
                // stored flag unchanged, with no global condition.
                return this._DUTModelVisibility;
            }
            set {
                this.SetPropertyValue<bool>(ref this._DUTModelVisibility, value, () => this.DUTModelVisibility);
            }
        }

        private bool _FactoryNoVisibility;
        /// <summary>
        /// 出厂编号 字段可见性
        /// </summary>
        public bool FactoryNoVisibility {
            get {
                return this._FactoryNoVisibility;
            }
            set {
                this.SetPropertyValue<bool>(ref this._FactoryNoVisibility, value, () => this.FactoryNoVisibility);
            }
        }

        private bool _ManufacturerVisibility;
        /// <summary>
        /// 生产厂家 字段可见性
        /// </summary>
        public bool ManufacturerVisibility {
            get {
                return this._ManufacturerVisibility;
            }
            set {
                this.SetPropertyValue<bool>(ref this._ManufacturerVisibility, value, () => this.ManufacturerVisibility);
            }
        }

        private bool _ReserveNoOneVisibility;
        /// <summary>
        /// 预定编号1 字段可见性
        /// </summary>
        public bool ReserveNoOneVisibility {
            get {
                return this._ReserveNoOneVisibility;
            }
            set {
                this.SetPropertyValue<bool>(ref this._ReserveNoOneVisibility, value, () => this.ReserveNoOneVisibility);
            }
        }

        private bool _ReserveNoTwoVisibility;
        /// <summary>
        /// 预定编号2 字段可见性
        /// </summary>
        public bool ReserveNoTwoVisibility {
            get {
                return this._ReserveNoTwoVisibility;
            }
            set {
                this.SetPropertyValue<bool>(ref this._ReserveNoTwoVisibility, value, () => this.ReserveNoTwoVisibility);
            }
        }

        private bool _SampleNoVisibility;
        /// <summary>
        /// 样本编号  字段可见性
        /// </summary>
        public bool SampleNoVisibility {
            get {
                return this._SampleNoVisibility;
            }
            set {
                this.SetPropertyValue<bool>(ref this._SampleNoVisibility, value, () => this.SampleNoVisibility);
            }
        }


        private bool _CalDateVisibility;
        /// <summary>
        /// 校准日期  字段可见性
        /// </summary>
        public bool CalDateVisibility {
            get {
                return this._CalDateVisibility;
            }
            set {
                this.SetPropertyValue<bool>(ref this._CalDateVisibility, value, () => this.CalDateVisibility);
            }
        }

        private bool _CalFeeVisibility;
        /// <summary>
        /// 校准费用  字段可见性
        /// </summary>
        public bool CalFeeVisibility {
            get {
                return this._CalFeeVisibility;
            }
            set {
                this.SetPropertyValue<bool>(ref this._CalFeeVisibility, value, () => this.CalFeeVisibility);
            }
        }

        private bool _CycleCalVisibility;
        /// <summary>
        /// 校准周期  字段可见性
        /// </summary>
        public bool CycleCalVisibility {
            get {
                return this._CycleCalVisibility;
            }
            set {
                this.SetPropertyValue<bool>(ref this._CycleCalVisibility, value, () => this.CycleCalVisibility);
            }
        }

        /// <summary>
        /// DueDateVisibility is independent of CalDateVisibility and CycleCalVisibility. No getter
        /// here derives one flag from another, so each must be set separately.
        /// </summary>
        private bool _DueDateVisibility;
        /// <summary>
        /// 校准到期日  字段可见性
        /// </summary>
        public bool DueDateVisibility {
            get {
                return this._DueDateVisibility;
            }
            set {
                this.SetPropertyValue<bool>(ref this._DueDateVisibility, value, () => this.DueDateVisibility);
            }
        }

        private bool _DUTProfileVisibility;
        /// <summary>
        /// 设备类型  字段可见性
        /// </summary>
        public bool DUTProfileVisibility {
            get {
                return this._DUTProfileVisibility;
            }
            set {
                this.SetPropertyValue<bool>(ref this._DUTProfileVisibility, value, () => this.DUTProfileVisibility);
            }
        }

        private bool _DUTInstallLocationVisibility;
        /// <summary>
        /// 安装位置  字段可见性
        /// </summary>
        public bool DUTInstallLocationVisibility {
            get {
                return this._DUTInstallLocationVisibility;
            }
            set {
                this.SetPropertyValue<bool>(ref this._DUTInstallLocationVisibility, value, () => this.DUTInstallLocationVisibility);
            }
        }

        private bool _DUTInstallModeVisibility;
        /// <summary>
        /// 安装方式  字段可见性
        /// </summary>
        public bool DUTInstallModeVisibility {
            get {
                return this._DUTInstallModeVisibility;
            }
            set {
                this.SetPropertyValue<bool>(ref this._DUTInstallModeVisibility, value, () => this.DUTInstallModeVisibility);
            }
        }

        private bool _ConnectionTypeVisibility;
        /// <summary>
        /// 连接方式   字段可见性
        /// </summary>
        public bool ConnectionTypeVisibility {
            get {
                return this._ConnectionTypeVisibility;
            }
            set {
                this.SetPropertyValue<bool>(ref this._ConnectionTypeVisibility, value, () => this.ConnectionTypeVisibility);
            }
        }

        /// <summary>
        /// OtherInformationVisibility is a separate flag from OtherInfoVisibility further down, and
        /// setting one leaves the other unchanged.
        /// </summary>
        private bool _OtherInformationVisibility;
        /// <summary>
        /// 其它信息  字段可见性
        /// </summary>
        public bool OtherInformationVisibility {
            get {
                return this._OtherInformationVisibility;
            }
            set {
                this.SetPropertyValue<bool>(ref this._OtherInformationVisibility, value, () => this.OtherInformationVisibility);
            }
        }

        private bool _ManufactureDateVisibility;
        /// <summary>
        /// 生产日期 字段可见性
        /// </summary>
        public bool ManufactureDateVisibility {
            get {
                return this._ManufactureDateVisibility;
            }
            set {
                this.SetPropertyValue<bool>(ref this._ManufactureDateVisibility, value, () => this.ManufactureDateVisibility);
            }
        }

        /// <summary>
        /// The property keeps the spelling ReciveDateVisibility, and bindings refer to it by this
        /// exact name.
        /// </summary>
        private bool _ReciveDateVisibility;
        /// <summary>
        /// 接收日期 字段可见性
        /// </summary>
        public bool ReciveDateVisibility {
            get {
                return this._ReciveDateVisibility;
            }
            set {
                this.SetPropertyValue<bool>(ref this._ReciveDateVisibility, value, () => this.ReciveDateVisibility);
            }
        }

        private bool _RemarkVisibility;
        /// <summary>
        /// 备注 头长 可见性
        /// </summary>
        public bool RemarkVisibility {
            get {
                return this._RemarkVisibility;
            }
            set {
                this.SetPropertyValue<bool>(ref this._RemarkVisibility, value, () => this.RemarkVisibility);
            }
        }

        private bool _ProfileConfigVisibility;
        /// <summary>
        /// 配置信息 列表 可见性 本列属性与 配置信息 or 其它信息者两者之一可见，如果修改其中一个 够另一个应当保持相反值；
        /// </summary>
        public bool ProfileConfigVisibility {
            // Setting this flag does not touch OtherInfoVisibility. Whoever sets one must set the
            // other to the opposite value, for example true here and false there.
            get {
                return this._ProfileConfigVisibility;
            }
            set {
                this.SetPropertyValue<bool>(ref this._ProfileConfigVisibility, value, () => this.ProfileConfigVisibility);
            }
        }

        private bool _OtherInfoVisibility;
        /// <summary>
        /// 附加信息 列表 可见性 本列属性与 配置信息 or 其它信息者两者之一可见，如果修改其中一个 够另一个应当保持相反值；
        /// </summary>
        public bool OtherInfoVisibility {
            get {
                return this._OtherInfoVisibility;
            }
            set {
                // This setter also updates only its own field, so if a caller sets just one of the
                // pair, both flags can end up true or both false.
                this.SetPropertyValue<bool>(ref this._OtherInfoVisibility, value, () => this.OtherInfoVisibility);
            }
        }

        private bool _ProfileConfigAndOtherInfoVisibility;
        /// <summary>
        /// 设备配置和其它信息 在重要属性之下，展开状态表格，或者 列表形式的 表格 之间选择时;
        /// </summary>
        public bool ProfileConfigAndOtherInfoVisibility {
            // This flag is independent of the two list flags above. No code here ties its value to
            // ProfileConfigVisibility or OtherInfoVisibility.
            get {
                return this._ProfileConfigAndOtherInfoVisibility;
            }
            set {
                this.SetPropertyValue<bool>(ref this._ProfileConfigAndOtherInfoVisibility, value, () => this.ProfileConfigAndOtherInfoVisibility);
            }
        }

        private bool _ServiceConditionVisibility;
        /// <summary>
        /// 服务条件 是否可见；
        /// </summary>
        public bool ServiceConditionVisibility {
            get {
                return this._ServiceConditionVisibility;
            }
            set {
                // Follows the plain pattern: as with every flag except DUTNoVisibility, the value
                // read is exactly the value last set.
                this.SetPropertyValue<bool>(ref this._ServiceConditionVisibility, value, () => this.ServiceConditionVisibility);
            }
        }
    }//end class;
}
