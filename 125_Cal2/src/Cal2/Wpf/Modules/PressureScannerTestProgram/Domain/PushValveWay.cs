/*
 * Describes one way of applying push-valve pressure as a fixed set of shared instances, each with
 * an ID, a display name, a localization key, instruction text and a pack URI for an instruction
 * image. The constructor is private, so the three static instances are the only ones this class
 * creates, and Parse turns a stored ID back into one of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram.Domain
{
    [Serializable]
    public class PushValveWay
    {
        /// <summary>
        /// Name keeps the given text unless the LanguageHelper lookup of key returns non-empty
        /// text. This runs once per instance, when the static fields are set on first use of the
        /// type.
        /// </summary>
        PushValveWay(int id, string name,String key, string remark,string imagePath)
        {
            ID = id;
            Name = name;
            xKey = key;
            Remark = remark;
            string txt = LanguageHelper.Instance.GetString(xKey);
            if (!string.IsNullOrEmpty(txt))
            {
                Name = txt;
            }
            ImagePath = imagePath;
        }

        private  int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private string _xKey = "";
        public string xKey
        {
            get { return _xKey; }
            set { _xKey = value; }
        }

        private string _Name = "";
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private string _Remark = "";
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }

        private string _ImagePath;
        public string ImagePath
        {
            get { return _ImagePath; }
            set { _ImagePath = value; }
        }


        /// <summary>
        /// 返回所有推阀方式
        /// </summary>
        /// <returns></returns>
        public static List<PushValveWay> GetAllPushValveWay()
        {
            // Holds only TwoGasSources and SingleGasSource; CalibrationDevice is left out, so
            // Parse(10) returns null. A new list is built on every call.
            return new List<PushValveWay>() { TwoGasSources, SingleGasSource };
        }
           #region 属性
         static readonly PushValveWay _CalibrationDevice = new PushValveWay(10, "推阀装置", "LANG_MODULE_TESTPROGRAME_CALIBRATIONDEVICE","软件引导，开始测试后，您需根据软件提示，拨动推阀装置上的旋钮完成气路切换与推阀。", "pack://application:,,,/Cal2;component/Images/Instructions/CalDevicePushValve.png");
        static readonly  PushValveWay _TwoGasSources = new PushValveWay(20, "专用推阀气源（独立气源）", "", "开始测试后，软件将引导您控制专用气源提供推阀压力进行推阀，并在整个测试过程中持续保持该压力。", "pack://application:,,,/Cal2;component/Images/Instructions/TwoGasSourcePushValve.png");
        static PushValveWay _SingleGasSource = new PushValveWay(30, "共享气源（气路切换）","","开始测试后，软件将引导您先将气源接入推阀端提供压力；推阀完成后，再将气源切换至测试端。", "pack://application:,,,/Cal2;component/Images/Instructions/SingleGasSourcePushValve.png");

        public static  PushValveWay CalibrationDevice
        {
            get { return PushValveWay._CalibrationDevice; }
        }

        public static  PushValveWay TwoGasSources
        {
            get { return PushValveWay._TwoGasSources; }
        }

        public static PushValveWay SingleGasSource
        {
            get { return PushValveWay._SingleGasSource; }
        }
        #endregion


        /// <summary>
        /// Looks the key up again on each call instead of returning Name, and falls back to Name
        /// when the lookup is empty.
        /// </summary>
        public override string ToString()
        {
            string txt = LanguageHelper.Instance.GetString(xKey);
            if (string.IsNullOrEmpty(txt)) return Name;
            return txt;
        }

        /// <summary>
        /// With no == operator defined, this is reference equality: only the same instance matches,
        /// and a copy with the same ID does not.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is PushValveWay)
            {
                PushValveWay it = (PushValveWay)obj;
                return it == this;
            }
            return false;
        }
        /// <summary>
        /// Per-instance base hash, consistent with the reference-based Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns the first listed way whose ID matches, or null: Parse(30) gives SingleGasSource,
        /// Parse(99) gives null.
        /// </summary>
        public static PushValveWay Parse(int id)
        {
            var items = GetAllPushValveWay().Where(c => c.ID == id);
            if (items == null) return null;
            var its = items.ToArray<PushValveWay>();
            if (its.Length == 0) return null;
            return its[0];
        }
    }
}
