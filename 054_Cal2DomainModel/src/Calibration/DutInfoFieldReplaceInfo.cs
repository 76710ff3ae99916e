/*
 * Pairs a DutInfoReplaceField with the text shown for it and a flag marking a difference from the
 * certificate's basic information.
 */
using System;
using Cal2.Windows.Mvvm;
using System.Linq.Expressions;

namespace Cal2.DomainModel.Calibration
{
    public class DutInfoFieldReplaceInfo : SimpleViewModel
    {
        /// <summary> 绑定的检定项目。</summary>
        public DutInfoReplaceField FieldItem
        {
            get;
            // Set only by the constructor, so the field an instance describes never changes after
            // creation.
            private set;
        }

        /// <summary> 是否与证书基本信息中的数据不同。</summary>
        public bool IsDifferent
        {
            get { return _IsDifferent; }
            set { this.SetPropertyValue(ref _IsDifferent, value, () => IsDifferent); }
        }
        private bool _IsDifferent;

        public string DisplayValue
        {
            get { return _DisplayValue; }
            set { this.SetPropertyValue(ref this._DisplayValue, value, () => this.DisplayValue); }
        }
        /// <summary>
        /// Starts as an empty string rather than null, so bindings and string operations see a
        /// value before anything is assigned.
        /// </summary>
        private string _DisplayValue = String.Empty;

        public DutInfoFieldReplaceInfo(DutInfoReplaceField fieldItem)
        {
            this.FieldItem = fieldItem;
        }
    }
}
