namespace Selbera.Comm.Devices.AIR.Data
{
    public enum LanguageSet
    {
        /// <summary>
        /// Member order sets the underlying values starting at 0, so insert new languages only at
        /// the end.
        /// </summary>
        zh_CN_Hans, //简体中文
        zh_HK_Hant, //繁体中文 香港
        zh_MO_Hant, //繁体中文 澳门
        zh_TW_Hant, //繁体中文 台湾
        zh_SG_Hans, //简体中文 新加坡
        en_US       //美国英语
    }
}
