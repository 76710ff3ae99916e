/*
 * Carries one calibration report: record and certificate numbers, the people and dates for
 * verification, audit and approval, environment conditions, the instrument under test with its
 * standards and institution, and a list of per-model test data blocks. Most members only store
 * values. Calculate loads a calculator assembly from the application folder and, for each data
 * block, runs every exported calculator type whose attribute names that block's model. It passes
 * the block and the whole report, and a failed calculation stops the run with an exception.
 */
using System;
using System.Collections.Generic;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.References;
using Newtonsoft.Json;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Json.Converters;
using Selbera.ACal.Dto.Interfaces;
using System.Reflection;
using Selbera.ACal.Dto.Base.Attributes;
#region using body
using Selbera.ACal.Dto.Reports.TestItem;
#endregion
namespace Selbera.ACal.Dto.Reports
{
    /// <summary>
    /// Implements IDataVersion through DataVersion and UpdateVersion near the end of the class.
    /// </summary>
    public class TestReport : IDataVersion
    {
        public string ID
        {
            get;
            set;
        }
        
        /// <summary>
        /// 检定证书编号
        /// </summary>
        public string RecordNo { get; set; }
        /// <summary>
        /// 证书编号
        /// </summary>
        public string CertificateNo { get; set; }
        public BusinessType BizType { get; set; }
        #region 技术主任相关的内容
        /// <summary>
        /// The hand-written backing fields in this class only store and return their value, so
        /// these properties behave like auto-properties for binding and JSON.
        /// </summary>
        private string _Verifier;
        /// <summary>
        /// 检定员
        /// </summary>
        public string Verifier
        {
            get
            {
                return _Verifier;
            }
            set
            {
                _Verifier = value;
            }
        }

        /// <summary>
        /// 收表日期
        /// 为空则采用系统日期
        /// </summary>
        public DateTime? ReceivedDate { get; set; }

        /// <summary>
        /// This date is not nullable, so an unset calibration date stays DateTime.MinValue, while
        /// the other dates stay null.
        /// </summary>
        private DateTime _CalibrationDate;

        /// <summary>
        /// 校准日期
        /// </summary>
        public DateTime CalibrationDate
        {
            get
            {
                return _CalibrationDate;
            }
            set
            {
                _CalibrationDate = value;
            }
        }

        private DateTime? _DueDate;
        /// <summary>
        /// 有效期
        /// </summary>
        public DateTime? DueDate
        {
            get
            {

                return _DueDate;
            }
            set
            {
                _DueDate = value;
            }
        }

        #endregion

        #region 审核信息相关的内容
        private string _Auditor;
        /// <summary>
        /// 核验员
        /// </summary>
        public string Auditor
        {
            get
            {
                return _Auditor;
            }
            set
            {
                _Auditor = value;
            }
        }
        private string _Approver;
        /// <summary>
        /// 批准人
        /// </summary>
        public string Approver
        {
            get
            {
                return _Approver;
            }
            set
            {
                _Approver = value;
            }
        }

        private DateTime? _AuditDate;

        /// <summary>
        /// 核验日期
        /// 可为空
        /// </summary>
        public DateTime? AuditDate
        {
            get
            {
                return _AuditDate;
            }
            set
            {
                _AuditDate = value;
            }
        }

        private DateTime? _ApproveDate;

        /// <summary>
        /// 批准日期
        /// 可为空
        /// </summary>
        public DateTime? ApproveDate
        {
            get
            {
                return _ApproveDate;
            }
            set
            {
                _ApproveDate = value;
            }
        }
        private bool? _AuditStatus;
        /// <summary>
        /// 核验情况
        /// true=合格 false=不合格 其他情况待核验
        /// </summary>
        public bool? AuditStatus
        {
            get
            {
                return _AuditStatus;
            }
            set
            {
                _AuditStatus = value;
            }
        }
        private bool? _ApprovalStatus;
        /// <summary>
        /// 批准情况
        /// true=合格 false=不合格 其他情况待批准
        /// </summary>
        public bool? ApprovalStatus
        {
            get
            {
                return _ApprovalStatus;
            }
            set
            {
                _ApprovalStatus = value;
            }
        }

        #endregion

        private string _Remark;

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get
            {
                return _Remark;
            }
            set
            {
                _Remark = value;
            }
        }

        private string _RestrictedCondition;
        /// <summary>
        /// 依据标准部分编写的环境条件要求
        /// </summary>
        public string RestrictedCondition
        {
            get
            {
                return _RestrictedCondition;
            }
            set
            {
                _RestrictedCondition = value;
            }
        }

        /// <summary>
        /// 校准费用
        /// 可为空
        /// </summary>
        public string TestFee { get; set; } 

        #region 校准环境信息        
        private PhysicalQuantity _Temperature;

        /// <summary>
        /// 环境温度
        /// </summary>
        public PhysicalQuantity Temperature
        {
            get
            {
                return _Temperature;
            }
            set
            {
                _Temperature = value;
            }
        }

        /// <summary>
        /// 环境温度范围
        /// </summary>
        public PhysicalQuantityRange TemperatureRange { get; set; }
        /// <summary>
        /// Humidity is kept as text, while temperature and pressure use PhysicalQuantity, so no
        /// unit or numeric structure applies to it here.
        /// </summary>
        private string _Humidity;

        /// <summary>
        /// 湿度
        /// </summary>
        public string Humidity
        {
            get
            {
                return _Humidity;
            }
            set
            {
                _Humidity = value;
            }
        }

        /// <summary>
        /// 湿度范围
        /// </summary>
        public PhysicalQuantityRange HumidityRange { get; set; }

        private PhysicalQuantity _BarometricPressure;

        /// <summary>
        /// 大气压力
        /// </summary>
        public PhysicalQuantity BarometricPressure
        {
            get
            {
                return _BarometricPressure;
            }
            set
            {
                _BarometricPressure = value;
            }
        }

        /// <summary>
        /// 大气压力范围
        /// </summary>
        public PhysicalQuantityRange BarometricPressureRange { get; set; }


        /// <summary>
        /// 其他相关环境条件
        /// </summary>
        public string WorkMedium { get; set; }

        /// <summary>
        /// 校准地点
        /// </summary>
        public string TestLocation { get; set; }
        #endregion 
        #region 核查数据
        /// <summary>
        /// 被核查对象基本信息
        /// </summary>
        public Instrument DUTInfo { get; set; }

        /// <summary>
        /// 标准器信息
        /// </summary>
        public List<StandardInstrument> StdInstruments { get; set; }

        /// <summary>
        /// 校准机构信息
        /// </summary>
        public TestInstitution TestInstitution { get; set; }

        /// <summary>
        /// 校准依据信息
        /// </summary>
        public TestSpecification TestSpecification { get; set; }

        /// <summary>
        /// 溯源等级链条信息
        /// </summary>
        /// <remarks> 需要在初始化核查数据时就对该对象进行实例化，
        /// 这样才能使界面上能正确绑定newMeasurementStandard这个从机构核验那获取的对象
        /// PageTestInstitution.xaml 比如需要这样
        /// </remarks>
        public List<MeasurementStandard> MeasurementStandards { get; set; }

        /// <summary>
        /// 校准项目数据
        /// </summary>
        public List<TestDataBase> TestDataList { get; set; }

        #endregion

        #region 系统附加值
        /// <summary>
        /// 数据库生成日期
        /// </summary>
        public DateTime? CreateDate { get; set; }
        /// <summary>
        /// 数据库修改日期
        /// </summary>
        public DateTime? UpdateDate { get; set; }

        #endregion
        
        #region 数据版本信息
        
        /// <summary>
        /// Null until UpdateVersion runs; nothing in this class calls it.
        /// </summary>
        public string DataVersion { get; set; }
        /// <summary>
        /// Virtual, so a derived report may override the stamped string.
        /// </summary>
        public virtual void UpdateVersion()
        {
            DataVersion = "1.0";
        }        
        #endregion

        /// <summary>
        /// 计算
        /// </summary>
        public void Calculate()
        {
            // Without data blocks there is nothing to match, so the calculator assembly is not
            // even loaded.
            if (this.TestDataList == null || this.TestDataList.Count == 0) return;
            // Cal2.dll must sit in the same folder as the assembly that holds this class; if the
            // file is missing, LoadFrom throws.
            string calDLLPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Cal2.dll");
            Assembly assembly = Assembly.LoadFrom(calDLLPath);
            // Only public types are scanned, so a calculator that is not exported is never found.
            var types = assembly.GetExportedTypes();
            //遍历校准数据项目列表
            foreach (var item in this.TestDataList)
            {
                // Every block is checked against every exported type. A block whose model has no
                // calculator is left unchanged, and a block with several matching types is
                // processed by each of them in the order GetExportedTypes returns.
                for (int i = 0; i < types.Length; i++)
                {
                    // false means only attributes declared on the type itself count, not ones
                    // inherited from a base class.
                    var all = types[i].GetCustomAttributes(false);
                    // GetCustomAttributes returns an empty array for a type without attributes, so
                    // the length test is what skips those types.
                    if (all == null || all.Length == 0)
                    {
                        continue;
                    }
                    //遍历可计算类型
                    for (int j = 0; j < all.Length; j++)
                    {
                        //第一种情况，类型
                        if(all[j] is TestDataCalculatorAttribute)
                        {
                            var attr = all[j] as TestDataCalculatorAttribute;
                            if(attr == null)
                            {
                                continue;
                            }
                            // The match is on the block's TestDataModel, which the
                            // thermohygrometer data classes set in their constructors. For
                            // example, a JJG205_2005_TestData block only meets a calculator tagged
                            // Thermohygrometer_Mechanical_JJG205_2005.
                            if(attr.Type != item.Type)
                            {
                                continue;
                            }
                            //calculate
                            var calInstance = Activator.CreateInstance(types[i]) as Interfaces.ITestDataCalculator;
                            
                            // Each match gets a new calculator instance built through its public
                            // parameterless constructor, and it receives the block and this
                            // report. A false return throws ArithmeticException, which ends the
                            // loop so later blocks are not calculated, and changes already made to
                            // earlier blocks are not rolled back.
                            if (!calInstance.Calculate(item, this))
                                throw new ArithmeticException("calculator exception");
                        }
                    }
                }
            }

        }
    }
}
