namespace Cal2.DomainModel
{
    /// <summary>
    /// 电子签名使用策略：
    /// 
    /// A.禁用：
    /// 工位上无需签名，审核通过报告后，可签名。
    /// 
    /// B.测试完成：
    /// 工位上测试完成后，必须签名。
    /// 未/已通过审核不可签名。
    /// 无权审核无权限签名。
    /// 有权审核-不可签名。
    /// 有权审核-未通过审核-审核后方可签名。
    /// 有权审核-已通过审核-不可签名。
    /// 有权审核-未通过审核-不可签名-审核结果为通过时可签名。
    /// 有权审核-已通过审核-可签名。
    /// 
    /// C.审核通过前：
    /// 工位上测试完成后，可无需签名。
    /// 未通过审核时，无权审核无权限签名。
    /// 未通过审核时，有权审核，可审核。
    /// 已通过审核时，有/无权审核，均可签名。
    /// 未/已通过审核时，可签名。
    /// 
    /// D.审核后：
    /// 工位上测试完成后，必须签名。
    /// 有权审核时，不能签名。
    /// 无权审核，可签名流转。
    /// </summary>
    public enum ESealPolicy : byte
    {
        /// <summary>
        /// 电子签名功能：开启/关闭
        /// 
        /// +关闭
        ///     签名环节：     在功能菜单-报告审核-报告审核结果中，点击报告审核通过按钮后，可签名。(原功能不变由验证员点击报告审核通过按钮时签名。)
        ///     报告监控业绩： 在功能菜单-报告审核-报告审核结果中，点击报告审核通过按钮后，可签名。(原功能不变由验证员点击报告审核通过按钮时签名。)
        ///     签名权限：     在功能菜单-报告审核-报告审核结果中，点击报告审核通过按钮后，可签名。(原功能不变由验证员点击报告审核通过按钮时签名。)
        ///     报告打印：     在功能菜单-办公管理-职能调整中，职能职务特权标注电子签名人员为“√”时可以打印报告。(职能调整为可配置功能，标注电子签名人员每条记录自由设置，原默认绑定在验证员身上的功能取消。)
        ///     
        /// +开启
        ///     签名环节：     测试完成后须由验证员进行签名（进行验证员身份验证）。
        ///     报告监控业绩： 在功能菜单-报告审核-报告审核结果中，测试完成后须由验证员进行签名（进行验证员身份验证）。
        ///     签名权限：     在功能菜单-办公管理-职能调整中，选择“空间Ⅰ验证员”岗位，勾选对应功能权限“CAL2File.DomainModel.Common.Entities.PluginPermission.CanESign=true或者false”, 决定岗位是否具有签名权限，勾选对应功能权限“CAL2File.DomainModel.Common.Entities.PluginPermission.CanESignApproval=true或者false，决定岗位是否具有审核签名权限”}
        ///     报告打印：     在功能菜单-办公管理-职能调整中，选择“空间Ⅰ验证员”岗位，勾选对应功能权限“CAL2File.DomainModel.Common.Entities.PluginPermission.CanCertPrint=true或者false”, 决定岗位是否具有打印报告的权限。
        /// </summary>
        Disable = 0,       // 禁用

        /// <summary>
        /// With AfterTest, a signature is required at the workstation once the test finishes.
        /// </summary>
        AfterTest = 1,     // 测试完成

        /// <summary>
        /// AfterAudit means signing is possible before approval. Signing after a test is not
        /// required.
        /// </summary>
        AfterAudit = 2,    // 审核通过前

        /// <summary>
        /// The underlying type is byte, so the values must stay within 0 to 255. Stored values map
        /// to these numbers, and renumbering changes the meaning of saved settings.
        /// </summary>
        AfterApproval = 3, // 审核后

        /// <summary>
        /// A policy the template settings dialog starts from (the default of using both the e-seal and
        /// the e-stamp picture) before it reads the stored one; the next free value.
        /// </summary>
        DefaultUsingBothESealAndEStampPicture = 4
    }
}
