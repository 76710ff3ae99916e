/*
 * Pairs a CJCTypeEnum value with a localized display text, and ToString returns that text; two
 * ready-made static values cover Int_Ref and Ext_Ref.
 */
#region
using System;
#endregion

namespace Cal2.DomainModel.Calibration.Profiles.Process {
    [Serializable]
    public struct CJCMode {
        public CJCTypeEnum CJCModeType { get; set; }
        public string CJCModeStr { get; set; }
        /// <summary>
        /// The text is looked up once, when the static fields are first initialized, so it stays in
        /// the language that was active at that moment.
        /// </summary>
        public static CJCMode CJCMode_Inner = new CJCMode() {
            CJCModeType = CJCTypeEnum.Int_Ref,
            CJCModeStr =Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_FF_INTERNALCOMPENSATION")
        };

        public static CJCMode CJCMode_Fixed = new CJCMode() {
            CJCModeType = CJCTypeEnum.Ext_Ref,
            CJCModeStr= Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_FF_FIXEDCOMPENSATION")
        };

        public override string ToString() {
            return CJCModeStr;
        }
    }
}
