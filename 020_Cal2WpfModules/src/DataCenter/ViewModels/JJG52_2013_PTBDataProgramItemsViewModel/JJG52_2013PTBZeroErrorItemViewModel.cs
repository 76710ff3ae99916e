/*
 * Lets the user check the zero error of a pressure test item, working on a copy of one backup
 * record and writing the result back on save. InitializationItem picks the source: the as-left
 * backup in JJG calibration mode when one exists, otherwise the as-found backup. It loads TestData
 * from that backup's serialized bytes. Save computes the zero-error pass result on TestData,
 * copies it into the backup chosen by the same rule, and closes with true. Cancel closes with
 * false and writes nothing; Save relies on InitializationItem having filled TestData first.
 */
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels.JJG52_2013_PTBDataProgramItemsViewModel
{
    /// <summary>
    /// 基本误差示值误差示值的检查页面
    /// </summary>
    [ExportViewModel("Cal2DataProgram_JJG52_2013_PTBZeroErrorItemViewModel")]
    public class JJG52_2013PTBZeroErrorItemViewModel : TestItemViewModelBase
    {
        /// <summary>
        /// 页面
        /// </summary>
        private string _View = null;

        /// <summary>
        /// 加载页面
        /// </summary>
        public override string View
        {
            get
            {
                return this._View;
            }
        }


        /// <summary>
        /// 提示内容
        /// </summary>
        private string _MsgItem;
        /// <summary>
        /// 提示内容
        /// </summary>
        public string MsgItem
        {
            get { return _MsgItem; }
            set
            {
                base.SetPropertyValue<string>(ref _MsgItem, value, "MsgItem");
            }
        }

        /// <summary>
        /// 测试数据
        /// </summary>
        private TestDataBase _TestData;
        /// <summary>
        /// 测试数据
        /// </summary>
        public TestDataBase TestData
        {
            get { return _TestData; }
            set
            {
                base.SetPropertyValue<TestDataBase>(ref _TestData, value, "TestData");
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public JJG52_2013PTBZeroErrorItemViewModel()
        {
            // View returns this fixed name, which is set once here and never changed.
            this._View = "Cal2UI_PressureDataProgram_JJG52_2013PTBZeroErrorItemView";
        }

        /// <summary>
        /// 保存
        /// </summary>
        public override void Save()
        {
            // TestData is expected to hold a JJG52_2013_TestIemData; because this is an as-cast,
            // any other type gives null.
            JJG52_2013_TestIemData tempTestData = this.TestData as JJG52_2013_TestIemData;
            //写入数据
            tempTestData.DoIsPassZeroError();
            // DoIsPassZeroError has already run at this point, so the copies below get the freshly
            // computed IsPassZeroError and TestItemOfIsPassZeroError.
            JJG52_2013_TestIemData backupAsFoundTestData = this.BackUpAsFoundTestData as JJG52_2013_TestIemData;
            JJG52_2013_TestIemData backupAsLeftTestData = this.BackUpAsLeftTestData as JJG52_2013_TestIemData;
            // The target is chosen by the same rule InitializationItem uses, so results go back to
            // the record TestData was loaded from.
            if (base.JJGCalibrationMode)
            {
                if (this.BackUpAsLeftTestData != null)
                {
                    backupAsLeftTestData.IsPassZeroError = tempTestData.IsPassZeroError;
                    backupAsLeftTestData.TestItemOfIsPassZeroError = tempTestData.TestItemOfIsPassZeroError;
                }
                else
                {
                    backupAsFoundTestData.IsPassZeroError = tempTestData.IsPassZeroError;
                    backupAsFoundTestData.TestItemOfIsPassZeroError = tempTestData.TestItemOfIsPassZeroError;
                }
            }
            else
            {
                backupAsFoundTestData.IsPassZeroError = tempTestData.IsPassZeroError;
                backupAsFoundTestData.TestItemOfIsPassZeroError = tempTestData.TestItemOfIsPassZeroError;
            }
            // When both backups exist, the item flag is set equal on both, even though only one of
            // them received IsPassZeroError above.
            if (this.BackUpAsFoundTestData != null && this.BackUpAsLeftTestData != null)
                backupAsFoundTestData.TestItemOfIsPassZeroError = backupAsLeftTestData.TestItemOfIsPassZeroError = tempTestData.TestItemOfIsPassZeroError;

            // true marks a save; Cancel passes false instead.
            this.RaiseCloseRequest(true);
        }

        /// <summary>
        /// 取消
        /// </summary>
        public override void Cancel()
        {
            this.RaiseCloseRequest(false);
        }

        /// <summary>
        /// 验证
        /// </summary>
        /// <returns></returns>
        public override bool Validate()
        {
            // Nothing is checked here, so Save is never blocked by validation.
            return true;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void InitializationItem()
        {
            // The message tells the user how the pointer should sit at zero, for gauges with a
            // stop pin and for gauges without one.
            this.MsgItem = "1.带有止销的压力表,在通大气的条件下,指针应紧靠止销,\"缩格\"应不超过规定的允许误差绝对值\r\n"
            + "2.没有止销的压力表,在通大气的条件下,指针应位于零位标志内,零位标志应不超过规定的允许误差绝对值的2倍";

            //必须先初始化，否则数据修改
            if (base.JJGCalibrationMode)
            {
                // TestData is rebuilt from the bytes BuildData returns rather than assigned the
                // backup object, so edits reach the backup only through Save's field copies.
                if (this.BackUpAsLeftTestData != null)
                {
                    byte[] asLeftData = this.BackUpAsLeftTestData.BuildData();
                    this.TestData = TestDataBase.LoadData(asLeftData);
                }
                else
                {
                    byte[] asFoundData = this.BackUpAsFoundTestData.BuildData();
                    this.TestData = TestDataBase.LoadData(asFoundData);
                }
            }
            else
            {
                // Outside JJG mode the as-found backup is the only source, matching Save's else
                // branch; the local named asLeftData holds as-found bytes.
                byte[] asLeftData = this.BackUpAsFoundTestData.BuildData();

                this.TestData = TestDataBase.LoadData(asLeftData);

            }
        }

    }
}
