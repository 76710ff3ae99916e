/*
 * Defines eleven named states for the measure-and-collect flow of a test program, as shared static
 * instances with an ID, a code and a localized name. States compare by ID through == and Equals,
 * so the identity of the object does not matter. ToString yields the localized name for display.
 * Names are looked up once during type initialization and kept as stored strings. The type mirrors
 * SolutionRunningStatusType but is a separate type, so its IDs never match states of that type.
 */
using System;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.Domain
{
    //设备测量采集新的执行状态类
    public class TestProgramStatusType
    {
        /// <summary>
        /// IDs run from 10 to 100 in steps of ten in the order listed. WaitingForControl then takes
        /// 110, the highest ID, even though its getter sits before Stopping.
        /// </summary>
        private static TestProgramStatusType _NotStarted = new TestProgramStatusType(10, "NotStarted", LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_TH_SOLUTIONSTATUS_NOTESTARTED"));
        private static TestProgramStatusType _Initializing = new TestProgramStatusType(20, "Initializing", LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_TH_SOLUTIONSTATUS_INITIALIZING"));
        /// <summary>
        /// Controlling has ID 30, the same as SolutionRunningStatusType.Running, but the two types
        /// never compare equal to each other.
        /// </summary>
        private static TestProgramStatusType _Controlling = new TestProgramStatusType(30, "Controlling", LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_TH_SOLUTIONSTATUS_CONTROLLING"));
        private static TestProgramStatusType _KeepStability = new TestProgramStatusType(40, "KeepStability", LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_TH_SOLUTIONSTATUS_MAINTAINSTABILITY"));
        private static TestProgramStatusType _WaitingCollectionDevice = new TestProgramStatusType(50, "WaitingCollectionDevice", LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_TH_SOLUTIONSTATUS_WAITFORDEVICE"));
        /// <summary>
        /// NotStarted, Initializing, CollectingData, Stopping, Stopped and Finished use the same
        /// localization keys as SolutionRunningStatusType, so those states show the same labels in
        /// both types.
        /// </summary>
        private static TestProgramStatusType _CollectingData = new TestProgramStatusType(60, "CollectingData", LanguageHelper.Instance.GetString("LANG_DOMAIN_TESTPROGRAMSTATUS_COLLECTINGDATA"));
        private static TestProgramStatusType _CurrentSetPointFinished = new TestProgramStatusType(70, "CurrentSetPointFinished", LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_TH_TESTPROGRAMSTATUS_CURRENTSETPOINTFINISHED"));
        private static TestProgramStatusType _Stopping = new TestProgramStatusType(80, "Stopping", LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_TH_SOLUTIONSTATUS_STOPPING"));
        private static TestProgramStatusType _Stopped = new TestProgramStatusType(90, "Stopped", LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_TH_SOLUTIONSTATUS_STOPPED"));
        private static TestProgramStatusType _Finished = new TestProgramStatusType(100, "Finished", LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_TH_SOLUTIONSTATUS_FINISHED"));
        private static TestProgramStatusType _WaitingForControl = new TestProgramStatusType(110, "WaitingForControl", LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_TH_SOLUTIONSTATUS_WAITFORCONTROL"));
        /// <summary>
        /// The getters return the stored static instances, so the same object comes back on every
        /// call.
        /// </summary>
        public static TestProgramStatusType NotStarted
        {
            get
            {
                return TestProgramStatusType._NotStarted;
            }
        }

        public static TestProgramStatusType Initializing
        {
            get
            {
                return TestProgramStatusType._Initializing;
            }
        }

        public static TestProgramStatusType Controlling
        {
            get
            {
                return TestProgramStatusType._Controlling;
            }
        }

        public static TestProgramStatusType KeepStability
        {
            get
            {
                return TestProgramStatusType._KeepStability;
            }
        }

        public static TestProgramStatusType WaitingCollectionDevice
        {
            get
            {
                return TestProgramStatusType._WaitingCollectionDevice;
            }
        }

        public static TestProgramStatusType CollectingData
        {
            get
            {
                return TestProgramStatusType._CollectingData;
            }
        }

        public static TestProgramStatusType CurrentSetPointFinished
        {
            get
            {
                return TestProgramStatusType._CurrentSetPointFinished;
            }
        }

        public static TestProgramStatusType WaitingForControl
        {
            get
            {
                return TestProgramStatusType._WaitingForControl;
            }
        }

        public static TestProgramStatusType Stopping
        {
            get
            {
                return TestProgramStatusType._Stopping;
            }
        }

        public static TestProgramStatusType Stopped
        {
            get
            {
                return TestProgramStatusType._Stopped;
            }
        }

        public static TestProgramStatusType Finished
        {
            get
            {
                return TestProgramStatusType._Finished;
            }
        }
         /// <summary>
         /// ID, Code and Name have public setters. Changing ID on a shared instance changes its
         /// equality everywhere.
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
        public TestProgramStatusType(int id, string code, string name)
        {
            // No validation is done, so a duplicate ID or a null name is accepted as given.
            this.ID = id;
            this.Code = code;
            this.Name = name;
        }
        #region 转字符串

        /// <summary>
        /// Returns Name, so the localized text, not Code, appears wherever a status is shown as a
        /// string.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
        #endregion

        #region 静态的判断两个对象是否相等的方法


        /// <summary>
        /// Casting to object stops the null checks from calling this operator again. Two nulls are
        /// equal, one null is not, and otherwise only IDs are compared; for example, KeepStability
        /// equals any instance with ID 40.
        /// </summary>
        public static bool operator ==(TestProgramStatusType t1, TestProgramStatusType t2)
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
        /// The negation of ==, so the same null and ID rules hold.
        /// </summary>
        public static bool operator !=(TestProgramStatusType t1, TestProgramStatusType t2)
        {
            return !(t1 == t2);
        }


        // 重写Equals，用于两个对象的比较  
        public override bool Equals(Object obj)
        {
            // Null and every other type give false, including a SolutionRunningStatusType with the
            // same ID, because the type test comes first.
            if (obj is TestProgramStatusType)
            {
                TestProgramStatusType bb = (TestProgramStatusType)obj;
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
