/*
 * Adapts the unit-editing view model so that it edits a device model template rather than a
 * physical unit. On initialization and on every product-type change it forces the template and
 * model flags, and initialization also clears the factory number and removes classification 700
 * from the list. The serial-number hooks are empty overrides, and the uniqueness check always
 * passes. Validation requires a current type and a model, and checks feature data. It also copies
 * the selected customer onto the unit whether or not the check passes.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Business.Base;
using Cal2.Windows.Mvvm;
namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    [ExportViewModel("Mivanix_EditDutModelViewModel")]
    public class EditDutModelViewModel : EditUUTViewModel
    {
        public EditDutModelViewModel()
        {
        }
        public EditDutModelViewModel(Cal2.DomainModel.UUT uut)
            : base(uut)
        {
        }

        public EditDutModelViewModel(Cal2.DomainModel.UUT uut, RefreshUUTHandler handler)
            : base(uut, handler)
        {
        }
        public EditDutModelViewModel(Cal2.DomainModel.UUT uut, RefreshUUTHandler handler, UUTConfiguration configutation, bool isRecognizeDutInfo = false)
            : base(uut, handler, configutation, isRecognizeDutInfo)
        {

        }

        public EditDutModelViewModel(Cal2.DomainModel.UUT uut, bool isCopy)
            : base(uut, isCopy)
        {
        }

        #region 重载

        protected override void InitialViewModel(Cal2.DomainModel.UUT uut)
        {
            // The base setup runs first, so the overrides below replace whatever it loaded.
            base.InitialViewModel(uut);
            //重置状态
            IsInitialized = true;

            // These flags, together with the empty factory number, mark the record as a reusable
            // model rather than a numbered unit.
            UUT.IsTemplate = true;
            UUT.IsDutModel = true;
            UUT.FactoryNo = string.Empty;

            IsUsedAsDutModel = true;

            //去掉第三方校准－－－－－第三方的厂区是没有Model的，必然要求厂家统一，不应该存在这种情形

            UUTClassification c = UUTClassificationList.Where(t => t.ClassID == 700).FirstOrDefault();


            // The list is only changed when classification 700 is present, so a list without it is
            // left unchanged.
            if (c != null)
            {
                UUTClassificationList.Remove(c);
            }
            // IsInitialized is set before these changes and cleared here, at the end of them.
            IsInitialized = false;
        }

        //新建的数据不需要获取流水号
        protected override void GetSerialNumber()
        {
        }

        //新建的时候才获取流水号，修改的时候不能重新获取SN （否则修改厂区等属性会造成SN的变化）
        protected override void UpdateSerialNumber()
        {
        }

        //当更改产品类型时把产品模版勾选
        protected override void UUTTypeSelectionChanged(bool isConstructorLoad = false)
        {
            // The base handler may reset the flags, so they are reapplied after it runs.
            base.UUTTypeSelectionChanged(isConstructorLoad);
            UUT.IsTemplate = true;
            UUT.IsDutModel = true;
        }

        protected override bool IsValidData(StringBuilder errorMsg)
        {
            bool isValided = true;
            // A missing type fails validation but adds no text to errorMsg.
            if (UUT.CurrentUUTType == null)
                isValided = false;
            if (string.IsNullOrEmpty(UUT.Model))
            {
                errorMsg.Append(LanguageHelper.Instance.GetString("LANG_UUT_MODEL") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n");
                isValided = false;
            }
            // This fails silently for every class, so for classes 200 and 600 the feature check
            // runs a second time below, that time with errorMsg.
            if (UUTFeatureData != null && !UUTFeatureData.IsValidData())
                isValided = false;
            if (UUTFeatureData != null)
            {
                // A null class ID becomes 0 and takes the generic branch. For example, null gives
                // 0, which is neither 200 nor 600.
                if (UUT.UUTClassID.GetValueOrDefault() == 200)
                {
                    if (!UUTFeatureData.IsValidData(errorMsg))
                    {
                        isValided = false;
                    }
                }
                else if (UUT.UUTClassID.GetValueOrDefault() == 600)
                {
                    if (!UUTFeatureData.IsValidData(errorMsg))
                    {
                        isValided = false;
                    }
                }
                else
                {
                    // 检查产品特性是否存在空值
                    if (!UUTFeatureData.IsValidData())
                    {
                        // Only this branch adds a generic technical-error line when features are
                        // incomplete.
                        errorMsg.Append(LanguageHelper.Instance.GetString("LANG_VALIDRULE_TECHNICAL_ERROR") + "\r\n");
                        isValided = false;
                    }
                }
            }

            // The customer is written to the unit even when validation fails.
            if (CustomerSelectedItem == null)
            {
                UUT.NewCustomerID = null;
                UUT.Customer = null;
            }
            else
            {
                UUT.NewCustomerID = CustomerSelectedItem.NewCustomerID;
                UUT.Customer = CustomerSelectedItem;
            }


            return isValided;

        }
        //没有流水号了，没有必要校验了
        protected override bool CheckUnique()
        {
            // Model records carry no serial number, so duplicates are never rejected here.
            return true;
        }

        #endregion
    }
}
