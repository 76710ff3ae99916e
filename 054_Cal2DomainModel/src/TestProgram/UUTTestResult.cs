/*
 * Holds one unit under test's set of calibration data: the list of test point data plus a tag for
 * which kind of data it is. It also keeps the test solution and UUT type, taken from the test
 * program configuration when the object is built.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Wpf.ModuleBase;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.DomainModel.TestProgram
{
    /// <summary>
    /// 保存被试一组校准数据。
    /// </summary>
    public class UUTTestResult
    {
        /// <summary>
        /// Stays Unknown until the four-argument constructor or the public setter assigns another
        /// value.
        /// </summary>
        private TestDataType _DataType = TestDataType.Unknown;

        private NewTestSolution TestSolution 
        {
            get;
            set;
        }

        /// <summary>
        /// 被试类型。
        /// </summary>
        private UUTType UUTType 
        {
            get;
            set;
        }

        /// <summary>
        /// 被试配置方案。
        /// </summary>
        private UUTConfiguration Configuration
        {
            get;
            set;
        }

        /// <summary>
        /// 被试检定信息。
        /// </summary>
        public Calibration.UUTInfo.UUTBaseInfo UUTInfo
        {
            get;
            set;
        }

        /// <summary>
        /// 所测试的数据类型。
        /// </summary>
        public TestDataType DataType
        {
            get { return _DataType; }
            set { _DataType = value; }
        }

        /// <summary>
        /// 被试测点数据。
        /// </summary>
        private ObservableCollection<SetPointDataBase> _TestPointData;
        public ObservableCollection<SetPointDataBase> TestPointData
        {
            get { return _TestPointData; }
            set { _TestPointData = value; }
        }

        /// <summary>
        /// Stores the passed collection by reference, so items the caller adds later appear in
        /// TestPointData. testConfig must not be null, since its members are read directly.
        /// </summary>
        public UUTTestResult(TestProgramConfiguration testConfig, int uutIndex, ObservableCollection<SetPointDataBase> spList)
        {
            this.TestSolution = testConfig.TestSolution;
            this.UUTType = testConfig.UUTType;
            this.DataType = TestDataType.Unknown;
            this.TestPointData = spList;
        }

        /// <summary>
        /// Runs the three-argument constructor first, which sets DataType to Unknown, then
        /// overwrites it with type.
        /// </summary>
        public UUTTestResult(TestProgramConfiguration testConfig, int uutIndex, ObservableCollection<SetPointDataBase> spList, TestDataType type)
            :this(testConfig, uutIndex, spList)
        {
            this.DataType = type;
        }
    }
}
