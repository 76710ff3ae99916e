/*
 * Defines a fixed set of eight run states for a test solution as shared static instances, each
 * holding a numeric ID, an English code and a localized display name. Callers read the states
 * through the static getters and compare them with == or Equals, which look only at the ID. A
 * separately constructed object with a matching ID therefore counts as the same state. ToString
 * returns the localized name, so bound UI text shows the translation. The names are fetched from
 * LanguageHelper once, during type initialization, and kept as stored strings unless Name is set
 * again.
 */
using System;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.Domain
{
    /// <summary>
    /// 当前测试任务运行状态类，
    /// 向外开放8种状态值。NotStarted，Initializing，Running，Stabilizing，CollectingData，Stopping,Stopped,Finished
    /// </summary>
    public class SolutionRunningStatusType
    {
        /// <summary>
        /// IDs rise by ten from 10 to 80 in the order listed here. Equality depends only on ID, so
        /// two entries given the same ID would compare equal.
        /// </summary>
        private static SolutionRunningStatusType _NotStarted = new SolutionRunningStatusType(10, "Not Started", LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_TH_SOLUTIONSTATUS_NOTESTARTED"));
        private static SolutionRunningStatusType _Initializing = new SolutionRunningStatusType(20, "Initializing", LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_TH_SOLUTIONSTATUS_INITIALIZING"));
        private static SolutionRunningStatusType _Running = new SolutionRunningStatusType(30, "Running", LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_TH_SOLUTIONSTATUS_RUNNING"));
        private static SolutionRunningStatusType _Stabilizing = new SolutionRunningStatusType(40, "Stabilizing", LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_TH_SOLUTIONSTATUS_STABILIZING"));
        private static SolutionRunningStatusType _CollectingData = new SolutionRunningStatusType(50, "CollectingData", LanguageHelper.Instance.GetString("LANG_DOMAIN_TESTPROGRAMSTATUS_COLLECTINGDATA"));
        private static SolutionRunningStatusType _Stopping = new SolutionRunningStatusType(60, "Stopping", LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_TH_SOLUTIONSTATUS_STOPPING"));
        private static SolutionRunningStatusType _Stopped = new SolutionRunningStatusType(70, "Stopped", LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_TH_SOLUTIONSTATUS_STOPPED"));
        private static SolutionRunningStatusType _Finished = new SolutionRunningStatusType(80, "Finished", LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_TH_SOLUTIONSTATUS_FINISHED"));
        /// <summary>
        /// Each getter returns the same stored instance on every call, so reference comparison also
        /// works between these states. The overloaded == does not need that.
        /// </summary>
        public static SolutionRunningStatusType NotStarted
        {
            get
            {
                return SolutionRunningStatusType._NotStarted;
            }
        }

        public static SolutionRunningStatusType Initializing
        {
            get
            {
                return SolutionRunningStatusType._Initializing;
            }
        }

        public static SolutionRunningStatusType Running
        {
            get
            {
                return SolutionRunningStatusType._Running;
            }
        }

        public static SolutionRunningStatusType Stabilizing
        {
            get
            {
                return SolutionRunningStatusType._Stabilizing;
            }
        }

        public static SolutionRunningStatusType CollectingData
        {
            get
            {
                return SolutionRunningStatusType._CollectingData;
            }
        }

        public static SolutionRunningStatusType Stopping
        {
            get
            {
                return SolutionRunningStatusType._Stopping;
            }
        }

        public static SolutionRunningStatusType Stopped
        {
            get
            {
                return SolutionRunningStatusType._Stopped;
            }
        }

        public static SolutionRunningStatusType Finished
        {
            get
            {
                return SolutionRunningStatusType._Finished;
            }
        }
        /// <summary>
        /// ID, Code and Name all have public setters. Changing ID on one of the shared instances
        /// changes how it compares everywhere it is used.
        /// </summary>
        public int ID { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="id"></param>
        /// <param name="code"></param>
        /// <param name="name"></param>
        public SolutionRunningStatusType(int id, string code, string name)
        {
            // Values are stored exactly as passed. The constructor checks nothing and allows a
            // duplicate ID.
            this.ID = id;
            this.Code = code;
            this.Name = name;
        }
        #region 转字符串

        /// <summary>
        /// Returns the localized Name rather than Code, so a status shown as text appears in the
        /// current UI language.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
        #endregion

        #region 静态的判断两个对象是否相等的方法


        /// <summary>
        /// The casts to object keep the null checks from calling this operator again. Two nulls are
        /// equal and a single null is never equal. Otherwise only IDs count, so Running (ID 30)
        /// equals new SolutionRunningStatusType(30, "x", "y").
        /// </summary>
        public static bool operator ==(SolutionRunningStatusType t1, SolutionRunningStatusType t2)
        {
            if ((object)t1 != null && (object)t2 != null)
                return t1.ID == t2.ID;
            else if ((object)t1 == null && (object)t2 == null)
                return true;
            else
                return false;
        }


        #endregion
        #region 重载运算符


        /// <summary>
        /// Defined as the negation of ==, so the same null and ID rules apply.
        /// </summary>
        public static bool operator !=(SolutionRunningStatusType t1, SolutionRunningStatusType t2)
        {
            return !(t1 == t2);
        }


        // 重写Equals，用于两个对象的比较  
        public override bool Equals(Object obj)
        {
            // Null and objects of any other type give false. A status object defers to ==, so the
            // ID alone decides.
            if (obj is SolutionRunningStatusType)
            {
                SolutionRunningStatusType bb = (SolutionRunningStatusType)obj;
                return bb == this;
            }
            else
            {
                return false;
            }

        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion
    }
}
