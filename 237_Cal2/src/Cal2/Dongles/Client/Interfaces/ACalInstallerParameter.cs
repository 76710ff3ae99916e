/*
 * Holds the settings that are serialized, encrypted and written to an installer profile file, and
 * read back from one. Most values are plain fields behind properties. The numeric trial, demo and
 * network limits clamp every assigned value, so after an assignment, including an edit in a
 * property grid, no limit sits outside its range. Properties marked Browsable(false) are hidden
 * from a PropertyGrid, and those with GlobalizedCategory are grouped under named categories.
 * Write2InstProfile serializes and then encrypts, and the static ReadInstallerProfile reverses the
 * steps in the opposite order, decrypting before it deserializes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Resources;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.IO;
using System.Windows.Forms.Design.Behavior;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime;
using Cal2.Util;

namespace Cal2.Dongles.Client.Interfaces
{
    /// <summary>
    /// 安装配置授权文件使用的参数
    /// 
    /// 
    /// </summary>
    [Serializable]
    public class ACalInstallerParameter : GlobalizedObject
    {

        /// <summary>
        /// Hidden from the property grid by Browsable(false), so only code can set it. It has no
        /// initializer, so it holds the type's default value until assigned.
        /// </summary>
        private WelteNixwareVersion _SoftVersion;
        [Browsable(false)]
        public WelteNixwareVersion SoftVersion
        {
            get
            {
                return _SoftVersion;
            }
            set
            {
                _SoftVersion = value;
            }
        }

        /// <summary>
        /// Starts as ACalIndustryVersion.ACalCommon and, like SoftVersion, is hidden from the grid.
        /// </summary>
        private ACalIndustryVersion _IndustryVersion = ACalIndustryVersion.ACalCommon;
        [Browsable(false)]
        public ACalIndustryVersion IndustryVersion
        {
            get
            {
                return _IndustryVersion;
            }
            set
            {
                _IndustryVersion = value;
            }
        }

        private bool _OnlyAccessTaskManagement;
        /// <summary>
        /// Has neither a category nor Browsable(false), so a property grid lists it under its
        /// default category.
        /// </summary>
        public bool OnlyAccessTaskManagement
        {
            get
            {
                return _OnlyAccessTaskManagement;
            }
            set
            {
                _OnlyAccessTaskManagement = value;
            }
        }

        /// <summary>
        /// No list is created here, so the field stays null until a list is assigned; code that
        /// adds entries must assign one first.
        /// </summary>
        private List<byte> _EnabledSoftFunctions;
        [Browsable(false)]
        public List<byte> EnabledSoftFunctions
        {
            get
            {
                return _EnabledSoftFunctions;
            }
            set
            {
                _EnabledSoftFunctions = value;
            }
        }

        
        /// <summary>
        /// Defaults to TrialVersion; the setter stores any value without checking it.
        /// </summary>
        private EvaluationVersionTypeOfACalInstaller _EvaluationVersionType = EvaluationVersionTypeOfACalInstaller.TrialVersion;

        [GlobalizedCategory("FunctionRule")]
        public EvaluationVersionTypeOfACalInstaller EvaluationVersionType
        {
            get
            {
                return _EvaluationVersionType;

            }
            set
            {
                _EvaluationVersionType = value;
            }
        }

        /// <summary>
        /// 试用期UUT限制数
        /// </summary>
        private uint _TRIAL_UUT_LIMIT_NUMBERS = 5000;
        /// <summary>
        /// The trial and demo count limits share one rule: the setter clamps the value into the
        /// range 10 to 10000 before storing it.
        /// </summary>
        [GlobalizedCategory("TrialVersionRule")]
        public uint TRIAL_UUT_LIMIT_NUMBERS
        {
            get
            {
                return _TRIAL_UUT_LIMIT_NUMBERS;
            }
            set
            {
                // Example: assigning 3 stores 10, assigning 25000 stores 10000, and 5000 is kept.
                // The field initializer bypasses this check, but its 5000 already lies inside the
                // range.
                if (value > 10000)
                    value = 10000;
                else if (value < 10)
                    value = 10;
                _TRIAL_UUT_LIMIT_NUMBERS = value;
            }
        }
        /// <summary>
        /// 试用期数据限制数
        /// </summary>
        private uint _TRIAL_DATA_LIMIT_NUMBERS = 5000;
        [GlobalizedCategory("TrialVersionRule")]
        public uint TRIAL_DATA_LIMIT_NUMBERS
        {
            get
            {
                return _TRIAL_DATA_LIMIT_NUMBERS;
            }
            set
            {
                if (value > 10000)
                    value = 10000;
                else if (value < 10)
                    value = 10;
                _TRIAL_DATA_LIMIT_NUMBERS = value;
            }
        }
        private uint _TRIAL_CERT_LIMIT_NUMBERS = 5000;
        [GlobalizedCategory("TrialVersionRule")]
        public uint TRIAL_CERT_LIMIT_NUMBERS
        {
            get
            {
                return _TRIAL_CERT_LIMIT_NUMBERS;
            }
            set
            {
                if (value > 10000)
                    value = 10000;
                else if (value < 10)
                    value = 10;
                _TRIAL_CERT_LIMIT_NUMBERS = value;
            }
        }
        private int _TRIAL_MAX_DAYS = 90;
        [GlobalizedCategory("TrialVersionRule")]
        public int TRIAL_MAX_DAYS
        {
            get
            {
                return _TRIAL_MAX_DAYS;
            }
            set
            {
                // Because this is an int, negative values can arrive; they are raised to 10, and
                // values above 1000 are cut to 1000, so -5 becomes 10 and 90 is kept.
                if (value > 1000)
                    value = 1000;
                else if (value < 10)
                    value = 10;
                _TRIAL_MAX_DAYS = value;
            }
        }
        /// <summary>
        /// Defaults to 1000, lower than the other trial counts, but follows the same 10 to 10000
        /// clamp.
        /// </summary>
        private uint _TRIAL_CALTASK_LIMIT_NUMBERS = 1000;
        [GlobalizedCategory("TrialVersionRule")]
        public uint TRIAL_CALTASK_LIMIT_NUMBERS
        {
            get
            {
                return _TRIAL_CALTASK_LIMIT_NUMBERS;
            }
            set
            {
                if (value > 10000)
                    value = 10000;
                else if (value < 10)
                    value = 10;
                _TRIAL_CALTASK_LIMIT_NUMBERS = value;
            }
        }

        /// <summary>
        /// DefaultValue(null) is what a property grid's reset restores, and any value other than
        /// null appears as changed there; the field itself starts at false.
        /// </summary>
        private bool? _DISABLE_TRIAL = false;
        [GlobalizedCategory("TrialVersionRule")]
        [DefaultValue(null)]
        public bool? DISABLE_TRIAL
        {
            get
            {
                return _DISABLE_TRIAL;
            }
            set
            {
                _DISABLE_TRIAL = value;
            }
        }

        /// <summary>
        /// 演示版UUT限制数
        /// </summary>
        private uint _DEMO_UUT_LIMIT_NUMBERS = 500;
        /// <summary>
        /// 演示版UUT限制数
        /// </summary>
        [GlobalizedCategory("DemoVersionRule")]
        public uint DEMO_UUT_LIMIT_NUMBERS
        {
            get
            {
                return _DEMO_UUT_LIMIT_NUMBERS;
            }
            set
            {
                if (value > 10000)
                    value = 10000;
                else if (value < 10)
                    value = 10;
                _DEMO_UUT_LIMIT_NUMBERS = value;
            }
        }
        /// <summary>
        /// 演示版数据限制数
        /// </summary>
        private uint _DEMO_DATA_LIMIT_NUMBERS = 500;
        /// <summary>
        /// 演示版数据限制数
        /// </summary>
        [GlobalizedCategory("DemoVersionRule")]
        public uint DEMO_DATA_LIMIT_NUMBERS
        {
            get
            {
                return _DEMO_DATA_LIMIT_NUMBERS;
            }
            set
            {
                if (value > 10000)
                    value = 10000;
                else if (value < 10)
                    value = 10;
                _DEMO_DATA_LIMIT_NUMBERS = value;
            }
        }
        /// <summary>
        /// The demo limits start at 500, below the trial defaults, and use the same 10 to 10000
        /// clamp.
        /// </summary>
        private uint _DEMO_CERT_LIMIT_NUMBERS = 500;
        /// <summary>
        /// 演示版证书限制数
        /// </summary>
        [GlobalizedCategory("DemoVersionRule")]
        public uint DEMO_CERT_LIMIT_NUMBERS
        {
            get
            {
                return _DEMO_CERT_LIMIT_NUMBERS;
            }
            set
            {
                if (value > 10000)
                    value = 10000;
                else if (value < 10)
                    value = 10;
                _DEMO_CERT_LIMIT_NUMBERS = value;
            }
        }
        private uint _DEMO_CALTASK_LIMIT_NUMBERS = 500;
        /// <summary>
        /// 演示版任务限制数
        /// </summary>
        [GlobalizedCategory("DemoVersionRule")]
        public uint DEMO_CALTASK_LIMIT_NUMBERS
        {
            get
            {
                return _DEMO_CALTASK_LIMIT_NUMBERS;
            }
            set
            {
                if (value > 10000)
                    value = 10000;
                else if (value < 10)
                    value = 10;
                _DEMO_CALTASK_LIMIT_NUMBERS = value;
            }
        }

        /// <summary>
        /// Null means neither enabled nor disabled. The initializer matches DefaultValue(null), so
        /// a reset returns the value to null and only true or false show as changed.
        /// </summary>
        private bool? _ENABLE_BARCODE_FUNCTION = null;
        [GlobalizedCategory("FunctionRule")]
        [DefaultValue(null)]
        public bool? ENABLE_BARCODE_FUNCTION
        {
            get
            {
                return _ENABLE_BARCODE_FUNCTION;
            }
            set
            {
                _ENABLE_BARCODE_FUNCTION = value;
            }
        }


        private int _OFFLINE_LICENSE_LIMIT_DAYS = 90;
        [GlobalizedCategory("ACalNetworkRule")]
        public int OFFLINE_LICENSE_LIMIT_DAYS
        {
            get
            {
                return _OFFLINE_LICENSE_LIMIT_DAYS;
            }
            set
            {
                // Same 10 to 1000 clamp as TRIAL_MAX_DAYS, with a default of 90.
                if (value > 1000)
                    value = 1000;
                else if (value < 10)
                    value = 10;
                _OFFLINE_LICENSE_LIMIT_DAYS = value;
            }
        }
        private int _TRIAL_PARALLEL_SESSIONS = 1;
        [GlobalizedCategory("ACalNetworkRule")]
        public int TRIAL_PARALLEL_SESSIONS
        {
            get
            {
                return _TRIAL_PARALLEL_SESSIONS;
            }
            set
            {
                // At least one session is always kept: 0 or a negative value becomes 1, and
                // anything above 10000 becomes 10000.
                if (value > 10000)
                    value = 10000;
                else if (value < 1)
                    value = 1;
                _TRIAL_PARALLEL_SESSIONS = value;
            }
        }

        /// <summary>
        /// Unlike the other day limits, this one has no clamp and no category, so 0 and negative
        /// values are stored as given.
        /// </summary>
        private int _SALES_LIMIT_DAYS = 0;
        public int SALES_LIMIT_DAYS
        {
            get
            {
                return _SALES_LIMIT_DAYS;
            }
            set
            {
                _SALES_LIMIT_DAYS = value;
            }
        }

        /// <summary>
        /// Starts as an empty string rather than null; the setter also accepts null.
        /// </summary>
        private string _SALES_OVERDUE_MSG = "";
        [GlobalizedCategory("SalesRule")]
        public string SALES_OVERDUE_MSG
        {
            get
            {
                return _SALES_OVERDUE_MSG;
            }
            set
            {
                _SALES_OVERDUE_MSG = value;
            }
        }

        /// <summary>
        /// Not checked against the number of entries in PaymentMonthPoints; the two values are
        /// stored independently.
        /// </summary>
        private int _PaymentTimes = 0;
        [GlobalizedCategory("SalesRule")]
        public int PaymentTimes
        {
            get
            {
                return _PaymentTimes;
            }
            set
            {
                _PaymentTimes = value;
            }
        }

        /// <summary>
        /// Created empty, so reading the property returns a list before any assignment; the setter
        /// can still replace it with null. The Editor attribute makes the property grid use the
        /// type named Editor to edit the list.
        /// </summary>
        private List<PaymentMonthPoint> _PaymentMonthPoints = new List<PaymentMonthPoint>();
        [GlobalizedCategory("SalesRule")]
        [Editor(typeof(Editor), typeof(System.Drawing.Design.UITypeEditor))]
        public List<PaymentMonthPoint> PaymentMonthPoints
        {
            get
            {
                return _PaymentMonthPoints;
            }
            set
            {
                _PaymentMonthPoints = value;
            }
        }


        /// <summary>
        /// 序列化
        /// </summary>
        public void Write2InstProfile(string fileName)
        {
            try
            {
                // The stream is disposed when the block ends. A null stream means serialization
                // produced nothing, so the method reports the failure and returns without touching
                // the file.
                using (MemoryStream stream = SerializerFactory.BinarySerialize(this))
                {
                    if (stream == null)
                    {
                        MessageBox.Show("Write installer profile failed.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // The stream's buffer is passed to AES.AESEncryptBytes. A null result is shown
                    // as an error, and again nothing is written.
                    byte[] data = AES.AESEncryptBytes(stream.GetBuffer());
                    if (data == null)
                    {
                        MessageBox.Show("AESEncrypt failed.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    // File.WriteAllBytes creates the file or overwrites an existing one, so an
                    // earlier profile at fileName is replaced only after both serialization and
                    // encryption have succeeded.
                    File.WriteAllBytes(fileName, data);
                }
            }
            catch(Exception ex)
            {
                // Exceptions from any step reach the caller; only null results are reported
                // through a message box.
                throw ex;
            }
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static ACalInstallerParameter ReadInstallerProfile(string fileName)
        {
            try
            {
                // Reads the whole file, decrypts it and deserializes the bytes as an
                // ACalInstallerParameter; the as cast yields null if an object of another type
                // comes back.
                byte[] pass = AES.AESDecryptBytes(File.ReadAllBytes(fileName));
                return SerializerFactory.BinaryDeserialize(typeof(ACalInstallerParameter), pass) as ACalInstallerParameter;
            }
            catch(Exception ex)
            {
                // Any exception from reading, decrypting or deserializing is logged through
                // Cal2Logger and turned into null, so callers must check the result rather than
                // catch.
                Cal2Logger.Instance.Exception(ex);
                return null;
            }
        }
    }
}
