/*
 * Decides whether the user may repeat printing or audit and approve records. The decision rests on
 * GlobalParam.Instance.PermissionDicts, which holds a verified User for each PermissionFunction
 * key. When the login user lacks the needed role, a dialog is shown through the IUIVisualizer
 * resolved from ServiceLocator. The dictionary is read after the dialog closes, so the outcome
 * depends on what the dialog stored there. Afterwards the entry is cleared, removed or kept
 * depending on IsAutoVerification and ShowRememberPassword. The properties at the end test the
 * AUDIT_RECORDS entry for auditor and approver flags.
 */
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Metro.Controls;
using Cal2.Windows.Interfaces;
using System;
using System.Collections.Generic;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Util;

namespace Cal2.Wpf.Business
{
    ///<summary>
    ///权限帮助类，负责实验权限获取和管理
    ///</summary>
    public class PermissionHelper
    {
        /// <summary>
        /// Returns true at once when no printed record exists, the login user is an auditor, or an
        /// auditor is already held for REPEAT_PRINTING_RECORD. Otherwise it returns true only if
        /// that entry holds an auditor once the dialog closes.
        /// </summary>
        public static bool RepeatPrintRecord(bool isExistPrintedRecord, object owner = null)
        {
            var visualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
            if (isExistPrintedRecord)
            {
                if (!UserHelper.IsLoginUserAuditor && !GetRepeatPringRecordPermission)
                {
                    var model = new PermissionValidationViewModel(PermissionCategory.Auditor, PermissionFunction.REPEAT_PRINTING_RECORD, true);
                    if (owner != null)
                        visualizer.ShowDialog("Cal2UI_SoftwareBusiness_PermissionValidationView", model, owner);
                    else visualizer.ShowDialog("Cal2UI_SoftwareBusiness_PermissionValidationView", model);
                    // The dialog's return value is ignored, so cancelling still succeeds if an
                    // auditor entry was already stored.
                    if (GetRepeatPringRecordPermission)
                    {
                        // The key is kept but set to null, which makes the permission property
                        // false and forces a new prompt on the next repeat print.
                        if (!model.IsAutoVerification)//如果不是默认验证ID，清空验证ID
                        {
                            GlobalParam.Instance.PermissionDicts[PermissionFunction.REPEAT_PRINTING_RECORD] = null;
                        }
                        return true;
                    }
                    return false;
                }
            }
            return true;
        }

        private static bool GetRepeatPringRecordPermission
        {
            get
            {
                // All three checks are needed: a missing key, a null value left by the clearing
                // step above, or a non-auditor user each give false.
                return GlobalParam.Instance.PermissionDicts.ContainsKey(PermissionFunction.REPEAT_PRINTING_RECORD) && GlobalParam.Instance.PermissionDicts[PermissionFunction.REPEAT_PRINTING_RECORD] != null && GlobalParam.Instance.PermissionDicts[PermissionFunction.REPEAT_PRINTING_RECORD].IsLoginUserAuditor;
            }
        }

        /// <summary>
        /// This is the certificate counterpart of RepeatPrintRecord. It checks the approver role
        /// and uses the REPEAT_PRINTING_CERTIFICATE key.
        /// </summary>
        public static bool RepeatPrintCertificate(bool isExistPrintedCert, object obj = null)
        {
            var visualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
            if (isExistPrintedCert)
            {
                if (!UserHelper.IsLoginUserApprover && !GetRepeatPringCertPermission)
                {
                    var model = new PermissionValidationViewModel(PermissionCategory.Approver, PermissionFunction.REPEAT_PRINTING_CERTIFICATE, true);
                    if (obj != null)
                        visualizer.ShowDialog("Cal2UI_SoftwareBusiness_PermissionValidationView", model, obj);
                    else visualizer.ShowDialog("Cal2UI_SoftwareBusiness_PermissionValidationView", model);
                    if (GetRepeatPringCertPermission)
                    {
                        if (!model.IsAutoVerification)//如果不是默认验证ID，清空验证ID
                        {
                            GlobalParam.Instance.PermissionDicts[PermissionFunction.REPEAT_PRINTING_CERTIFICATE] = null;
                        }
                        return true;
                    }
                    return false;
                }
            }
            return true;
        }

        private static bool GetRepeatPringCertPermission
        {
            get
            {
                return GlobalParam.Instance.PermissionDicts.ContainsKey(PermissionFunction.REPEAT_PRINTING_CERTIFICATE) && GlobalParam.Instance.PermissionDicts[PermissionFunction.REPEAT_PRINTING_CERTIFICATE] != null && GlobalParam.Instance.PermissionDicts[PermissionFunction.REPEAT_PRINTING_CERTIFICATE].IsLoginUserApprover;
            }
        }

        /// <summary>
        /// 获取审核或授权权限
        /// </summary>
        /// <param name="user">验证通过的用户</param>
        /// <returns>true:验证成功；false;验证失败；</returns>
        public static bool PermissionValidation(ref User user)
        {
            // When a remembered AUDIT_RECORDS user is already an auditor or approver,
            // temporaryPermissions is true and no dialog is shown.
            return PermissionValidation(ref user, PermissionCategory.Auditor | PermissionCategory.Approver, ApproverOrAuditorRecordsPermission, false, null);
        }

        /// <summary>
        /// The ref user is reset to null and filled by the end in every path. On dialog OK it is a
        /// clone of the verified user; otherwise it comes from the fallback below. The return value
        /// is false only when the dialog was shown and not confirmed with true.
        /// </summary>
        public static bool PermissionValidation(ref User user, PermissionCategory permissionCategory, bool temporaryPermissions, bool isFull, MetroWindow wnd)
        {
            bool isWork = false;
            bool result = true;
            user = null;

            // Under any other approval model isWork stays false. The dialog is skipped, the result
            // stays true, and the user comes from the fallback.
            if (GlobalParam.Instance.ApprovalModel == ApprovalModel.Standard)
            {
                isWork = true;
            }
            else
            {
            }

            if (isWork && !temporaryPermissions)
            {
                var visualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
                var model = new PermissionValidationViewModel(permissionCategory, PermissionFunction.AUDIT_RECORDS, isFull);
                var viewResult = visualizer.ShowDialog("Cal2UI_SoftwareBusiness_PermissionValidationView", model, wnd);
                if (viewResult.HasValue && viewResult.Value)
                {
                    // The clone is taken before the entry may be removed, so the returned user
                    // outlives the removal.
                    user = CloneHelper.CloneObject(GlobalParam.Instance.PermissionDicts[PermissionFunction.AUDIT_RECORDS]) as User;
                    // The entry is kept only when the dialog auto-verified and
                    // ShowRememberPassword is true. In every other case the next call prompts
                    // again.
                    if(!model.IsAutoVerification||((GlobalParam.Instance.ShowRememberPassword==false)))//如果验证ID只用于验证，不记住ID，清空验证ID
                    {
                        GlobalParam.Instance.PermissionDicts.Remove(PermissionFunction.AUDIT_RECORDS);
                    }
                }

                else
                {

                    result = false;
                }
            }

            // This also runs after a cancelled dialog, so user is filled even when the method
            // returns false. The remembered AUDIT_RECORDS user is preferred, and the login user is
            // used otherwise.
            if (user == null)
            {
                if (GlobalParam.Instance.PermissionDicts.ContainsKey(PermissionFunction.AUDIT_RECORDS))
                    user = CloneHelper.CloneObject(GlobalParam.Instance.PermissionDicts[PermissionFunction.AUDIT_RECORDS]) as User;//常用权限
                else user = CloneHelper.CloneObject(GlobalParam.Instance.LoginUser) as User;
            }

            return result;
        }

        /// <summary>
        /// 权限验证逻辑，根据用户级别验证权限（如果走常用权限,若用户对验证模块有操作权限，则验证通过）
        /// </summary>
        /// <param name="windowName">模块名称，用于验证权限</param>
        /// <param name="wnd">窗口</param>
        public static bool PermissionValidation(string windowName, MetroWindow wnd = null)
        {
            // The dialog gets no category or function, only the window name to check. A null
            // dialog result counts as failure.
            var visualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
            var model = new PermissionValidationViewModel(PermissionCategory.None, PermissionFunction.NONE, false, windowName);
            var result = visualizer.ShowDialog("Cal2UI_SoftwareBusiness_PermissionValidationView", model, wnd);
            if (result.HasValue && result.Value)
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// 选择校准员和审核员
        /// </summary>
        public static bool SelectAuditUser(PermissionCategory permissionCategory, out string auditor, out string approver, MetroWindow wnd = null)
        {
            // Both names start empty. Under the Standard approval model nothing is shown and false
            // is returned, the opposite of PermissionValidation, which prompts only under
            // Standard.
            auditor = String.Empty;
            approver = String.Empty;

            if (GlobalParam.Instance.ApprovalModel != ApprovalModel.Standard)
            {
                var visualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
                var model = new AuditUserSelectViewModel(permissionCategory);
                var viewResult = visualizer.ShowDialog("Cal2UI_SoftwareBusiness_AuditUserSelectView", model, wnd);
                if (viewResult.HasValue && viewResult.Value)
                {
                    auditor = model.SelectedAuditor;
                    approver = model.SelectedApprover;
                }
                else
                {
                    // Cancelling returns false with both names still empty.
                    return false;
                }

                // A name left empty by the dialog falls back to the remembered AUDIT_RECORDS user,
                // then to the login user. If the clone is not a User, the name stays null.
                if (String.IsNullOrEmpty(auditor))
                {
                    if (GlobalParam.Instance.PermissionDicts.ContainsKey(PermissionFunction.AUDIT_RECORDS))
                        auditor = (CloneHelper.CloneObject(GlobalParam.Instance.PermissionDicts[PermissionFunction.AUDIT_RECORDS]) as User)?.FullName;//常用权限
                    else auditor = (CloneHelper.CloneObject(GlobalParam.Instance.LoginUser) as User)?.FullName;
                }
                if (String.IsNullOrEmpty(approver))
                {
                    if (GlobalParam.Instance.PermissionDicts.ContainsKey(PermissionFunction.AUDIT_RECORDS))
                        approver = (CloneHelper.CloneObject(GlobalParam.Instance.PermissionDicts[PermissionFunction.AUDIT_RECORDS]) as User)?.FullName;//常用权限
                    else approver = (CloneHelper.CloneObject(GlobalParam.Instance.LoginUser) as User)?.FullName;
                }

                return true;
            }
            else return false;
        }

        /// <summary>
        /// 校准员是否有权限
        /// </summary>
        /// <returns>返回true则有权限，返回false则没有校准员权限。</returns>
        public static bool AuditorRecordsPermission
        {
            get
            {
                // True only when the remembered AUDIT_RECORDS entry exists, is not null and is an
                // auditor.
                return GlobalParam.Instance.PermissionDicts.ContainsKey(PermissionFunction.AUDIT_RECORDS) && GlobalParam.Instance.PermissionDicts[PermissionFunction.AUDIT_RECORDS] != null && GlobalParam.Instance.PermissionDicts[PermissionFunction.AUDIT_RECORDS].IsLoginUserAuditor;
            }
        }

        /// <summary>
        ///审核员是否有权限
        /// </summary>
        /// <returns>返回true则有权限，返回false则没有审核员权限。</returns>
        public static bool ApproveRecordsPermission
        {
            get
            {
                // This is the same test as above for the approver role.
                return GlobalParam.Instance.PermissionDicts.ContainsKey(PermissionFunction.AUDIT_RECORDS) && GlobalParam.Instance.PermissionDicts[PermissionFunction.AUDIT_RECORDS] != null && GlobalParam.Instance.PermissionDicts[PermissionFunction.AUDIT_RECORDS].IsLoginUserApprover;
            }
        }

        /// <summary>
        ///审核员或校准员是否有权限
        /// </summary>
        /// <returns>返回true则有权限，返回false则没有审核员或校准员权限。</returns>
        public static bool ApproverOrAuditorRecordsPermission
        {
            get
            {
                // Either role is enough; this value feeds the temporaryPermissions flag of the
                // one-argument PermissionValidation.
                return GlobalParam.Instance.PermissionDicts.ContainsKey(PermissionFunction.AUDIT_RECORDS) && GlobalParam.Instance.PermissionDicts[PermissionFunction.AUDIT_RECORDS] != null && (GlobalParam.Instance.PermissionDicts[PermissionFunction.AUDIT_RECORDS].IsLoginUserApprover || GlobalParam.Instance.PermissionDicts[PermissionFunction.AUDIT_RECORDS].IsLoginUserAuditor);
            }
        }

        /// <summary>
        /// 审核员和校准员是否具有权限
        /// </summary>
        /// <returns>返回true则有两权权限</returns>
        public static bool AuditRecordsPermission
        {
            get
            {
                // Both roles are required, so an auditor who is not an approver gives false.
                return GlobalParam.Instance.PermissionDicts.ContainsKey(PermissionFunction.AUDIT_RECORDS) && GlobalParam.Instance.PermissionDicts[PermissionFunction.AUDIT_RECORDS] != null && (GlobalParam.Instance.PermissionDicts[PermissionFunction.AUDIT_RECORDS].IsLoginUserApprover && GlobalParam.Instance.PermissionDicts[PermissionFunction.AUDIT_RECORDS].IsLoginUserAuditor);
            }
        }
    }
}
