/*
 * Defines the fixed set of calibration states a unit under test can be in, as a value type
 * compared only by its numeric ID. Nine shared instances are built once, when the type is first
 * used, and each takes its display name from the localization helper at that moment. The static
 * constructor then gathers them into one list. Parse looks an ID up in that list and falls back to
 * Unknow, and IsFinishedStatus picks out the four IDs that count as finished. Because names are
 * resolved only once, a later language change does not alter Name on these instances or on copies
 * made from them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel {
   /// <summary>
   /// 校验器的状态
   /// </summary>
   [Serializable]
   public struct UUTCalStatus {
      #region Static
      /// <summary>
      /// Static field initializers run before the static constructor, so this list starts empty.
      /// The static constructor then replaces it with the nine shared instances, which means Parse
      /// and GetAllStatus see them on first use.
      /// </summary>
      static List<UUTCalStatus> _CalStatus = new List<UUTCalStatus>();

      /// <summary>
      /// 未知
      /// </summary>
      static UUTCalStatus _Unknow = new UUTCalStatus(0, "", LanguageHelper.Instance.GetString("LANG_DOMAIN_UUTCALSTATUS_UNKNOW"));
      /// <summary>
      /// 待受理
      /// </summary>
      static UUTCalStatus _PendingCompletion = new UUTCalStatus(500, "Pending completion", LanguageHelper.Instance.GetString("LANG_DOMAIN_UUTCALSTATUS_PENDINGCOMPLETION"));
      /// <summary>
      /// 待安排,待校验
      /// </summary>
      static UUTCalStatus _Pending = new UUTCalStatus(1000, "Pending", LanguageHelper.Instance.GetString("LANG_DOMAIN_UUTCALSTATUS_PENDING"));
      /// <summary>
      /// 校验中
      /// </summary>
      static UUTCalStatus _InCalibration = new UUTCalStatus(1500, "In calibration", LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_INCALIBRATION"));
      /// <summary>
      /// 校验合格
      /// </summary>
      static UUTCalStatus _Passed = new UUTCalStatus(3100, "Passed", LanguageHelper.Instance.GetString("LANG_DOMAIN_UUTCALSTATUS_PASSED"));
      /// <summary>
      /// 校验不合格
      /// </summary>
      static UUTCalStatus _Failed = new UUTCalStatus(3200, "Failed", LanguageHelper.Instance.GetString("LANG_DOMAIN_UUTCALSTATUS_FAILED"));
      /// <summary>
      /// 拒绝校验
      /// </summary>
      static UUTCalStatus _Rejected = new UUTCalStatus(9000, "Rejected", LanguageHelper.Instance.GetString("LANG_DOMAIN_UUTCALSTATUS_REJECTED"));

      /// <summary>
      /// 校验值已生成
      /// </summary>
      static UUTCalStatus _DataGenerated = new UUTCalStatus(2000, "Data generated", LanguageHelper.Instance.GetString("LANG_DOMAIN_UUTCALSTATUS_TESTDATAGENERATED"));

      /// <summary>
      /// 证书已生成
      /// </summary>
      static UUTCalStatus _Certificated = new UUTCalStatus(3000, "Cert generated", LanguageHelper.Instance.GetString("LANG_DOMAIN_UUTCALSTATUS_CERTIFICATEGENERATED"));

      static UUTCalStatus() {
         // This order is the order GetAllStatus returns and the order Parse searches. The IDs are
         // distinct, so the order does not change which item Parse finds.
         _CalStatus = new List<UUTCalStatus> { _Unknow, _PendingCompletion, _Pending, _InCalibration, _Passed, _Failed, _Rejected, _DataGenerated, _Certificated };
      }
      #endregion

      #region PublicMethods


      /// <summary>
      /// 获得所有状态
      /// </summary>
      /// <returns></returns>
      public static List<UUTCalStatus> GetAllStatus() {
         // Returns the shared list itself, not a copy. A caller that adds or removes items changes
         // what Parse finds for every other caller.
         return _CalStatus;
      }
      #endregion

      int _ID;
      /// <summary>
      /// 校验器状态id
      /// </summary>
      public int ID {
         get { return _ID; }
         set { _ID = value; }
      }

      string _Name;
      /// <summary>
      /// 校验器状态名称
      /// </summary>
      public string Name {
         get { return _Name; }
         set { _Name = value; }
      }

      /// <summary>
      /// 用于UI显示的名称
      /// </summary>
      public string DisplayName {
         // Compares by ID, so Unknow shows as an empty string in the UI. So does
         // default(UUTCalStatus), whose ID is 0 and Name null.
         get { return this == UUTCalStatus.Unknow ? string.Empty : Name; }
      }

      /// <summary>
      /// 未知
      /// </summary>
      public static UUTCalStatus Unknow { get { return _Unknow; } }
      /// <summary>
      /// 待安排
      /// </summary>
      public static UUTCalStatus Pending { get { return _Pending; } }
      /// <summary>
      /// 待校验
      /// </summary>
      public static UUTCalStatus PendingCompletion { get { return _PendingCompletion; } }
      /// <summary>
      /// 校验中
      /// </summary>
      public static UUTCalStatus InCalibration { get { return _InCalibration; } }
      /// <summary>
      /// 校验合格
      /// </summary>
      public static UUTCalStatus Passed { get { return _Passed; } }
      /// <summary>
      /// 校验不合格
      /// </summary>
      public static UUTCalStatus Failed { get { return _Failed; } }
      /// <summary>
      /// 拒绝校验
      /// </summary>
      public static UUTCalStatus Rejected { get { return _Rejected; } }

      /// <summary>
      /// 校验值已生成
      /// </summary>
      public static UUTCalStatus DataGenerated { get { return _DataGenerated; } }

      /// <summary>
      /// 证书已生成
      /// </summary>
      public static UUTCalStatus Certificated { get { return _Certificated; } }

      #region Constructor
      /// <summary>
      /// 构造函数
      /// </summary>
      /// <param name="id"></param>
      /// <param name="typeName"></param>
      /// <param name="resxName">国际化时，使用这个</param>
      UUTCalStatus(int id, string typeName, string resxName) {
         _ID = id;
         _Name = typeName;
         // The English typeName is kept only when resxName is null or empty; otherwise the
         // localized text replaces it. For example, Passed gets the text for
         // LANG_DOMAIN_UUTCALSTATUS_PASSED instead of "Passed".
         if (!string.IsNullOrEmpty(resxName))
            _Name = resxName;
      }
      #endregion

      #region Method
      /// <summary>
      /// 把对象转成字符串。转成当前设置的语言对应的字符串
      /// </summary>
      /// <returns></returns>
      public override string ToString() {
         // Returns the name fixed at type initialization; for default(UUTCalStatus) this is null.
         return Name;
      }

      /// <summary>
      /// 重载 ==
      /// </summary>
      /// <param name="s1"></param>
      /// <param name="s2"></param>
      /// <returns></returns>
      public static bool operator ==(UUTCalStatus s1, UUTCalStatus s2) {
         // Names are ignored: two values with the same ID are equal even if their Name differs.
         return s1.ID == s2.ID;
      }

      /// <summary>
      /// 重载 !=
      /// </summary>
      /// <param name="s1"></param>
      /// <param name="s2"></param>
      /// <returns></returns>
      public static bool operator !=(UUTCalStatus s1, UUTCalStatus s2) {
         return s1.ID != s2.ID;
      }

      public override int GetHashCode() {
         return base.GetHashCode();
      }

      public override bool Equals(object obj) {
         try {
            // Unboxing throws for null and for any other boxed type, and the catch turns both into
            // false. For example, Equals with a boxed int 3100 returns false rather than matching
            // Passed.
            UUTCalStatus s = (UUTCalStatus)obj;
            return s == this;
         } catch {
            return false;
         }
      }
      #endregion

      #region Static Method
      /// <summary>
      /// 根据ID获取状态
      /// </summary>
      /// <param name="statusID"></param>
      /// <returns></returns>
      public static UUTCalStatus Parse(int statusID) {
         // Linear search over the shared statuses. An ID not in the list, such as 1234, yields
         // Unknow rather than an error, so callers cannot tell an unknown ID from a stored 0.
         for (int i = 0; i < _CalStatus.Count; i++) {
            if (_CalStatus[i].ID == statusID)
               return _CalStatus[i];
         }
         return UUTCalStatus.Unknow;
      }
      /// <summary>
      /// 判断是否校验最后结束的一些状态
      /// </summary>
      /// <param name="statusID"></param>
      /// <returns></returns>
      public static bool IsFinishedStatus(int statusID) {
         // Finished means Passed (3100), Failed (3200), DataGenerated (2000) or Certificated
         // (3000). Rejected (9000), Pending, PendingCompletion, InCalibration and Unknow all
         // return false.
         return statusID == UUTCalStatus.Passed.ID
               || statusID == UUTCalStatus.Failed.ID
            || statusID == UUTCalStatus.DataGenerated.ID
            || statusID == UUTCalStatus.Certificated.ID
            ;
      }
      /// <summary>
      /// 判断是否校验最后结束的一些状态
      /// </summary>
      /// <param name="status"></param>
      /// <returns></returns>
      public static bool IsFinishedStatus(UUTCalStatus status) {
         // Delegates on ID only, so any value carrying one of the four finished IDs counts as
         // finished, whatever its Name.
         return IsFinishedStatus(status.ID);
      }
      #endregion
   }
}
