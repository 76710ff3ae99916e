/*
 * Records a tightness check on a JJG882_2004_TestData record. InitializationItem sets one fixed
 * guidance text and loads TestData from the bytes of the as-left backup when JJGCalibrationMode is
 * on and that backup exists, and from the as-found backup otherwise. Save runs DoIsPassTightness
 * on TestData, copies IsPassTightness and TestItemOfTightness into the backup chosen by the same
 * rule, and closes with true, so InitializationItem must run first. Cancel closes with false.
 */
using System;
using System.ComponentModel.Composition;
using Cal2.DomainModel;
using Cal2.Wpf.CommonResx;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels.JJG882_2004_YLBDataProgramItemsViewModel
{
    [ExportViewModel("Cal2DataProgram_JJG882_2004_YLBTightnessItemViewModel")]
    public class JJG882_2004YLBTightnessItemViewModel : TestItemViewModelBase
    {
        /// <summary>
        /// 视图
        /// </summary>
        private string _View;

        /// <summary>
        /// 视图
        /// </summary>
        public override string View { get { return _View; } }

        /// <summary>
        /// 指导条目首项
        /// </summary>
        public string MsgFirstItem
        {
            get { return _MsgFirstItem; }
            set { SetPropertyValue(ref _MsgFirstItem, value, "MsgFirstItem"); }
        }

        /// <summary>
        /// 检测数据
        /// </summary>
        private TestDataBase _TestData;

        /// <summary>
        /// 检测数据
        /// </summary>
        public TestDataBase TestData
        {
            get { return this._TestData; }
            set { this.SetPropertyValue(ref _TestData, value, "TestData"); }
        }

        /// <summary>
        /// 指导条目消息
        /// </summary>
        private string _MsgFirstItem = String.Empty;

        public JJG882_2004YLBTightnessItemViewModel()
        {
            // View has no setter, so this constructor sets the only view name the item reports.
            this._View = "Cal2UI_PressureDataProgram_JJG882_2004YLBTightnessItemView";
        }

        public override void Save()
        {
            #region 保存检测结果

            // The cast is null unless TestData holds a JJG882_2004_TestData, as loaded by
            // InitializationItem.
            JJG882_2004_TestData _thisAsFoundTestData = this.TestData as JJG882_2004_TestData;
            // Evaluated before copying, so the backup receives IsPassTightness as this call leaves
            // it.
            _thisAsFoundTestData.DoIsPassTightness();

            //中间数据
            JJG882_2004_TestData _backUpAsFound = this.BackUpAsFoundTestData as JJG882_2004_TestData;
            JJG882_2004_TestData _backUpAsLeft = this.BackUpAsLeftTestData as JJG882_2004_TestData;

            // Results go to the record they were loaded from: as-left only in JJG mode with an
            // as-left backup, and as-found in every other case.
            if (this.JJGCalibrationMode)
            {
                if (this.BackUpAsLeftTestData != null)
                {
                    _backUpAsLeft.IsPassTightness = _thisAsFoundTestData.IsPassTightness;
                    _backUpAsLeft.TestItemOfTightness = _thisAsFoundTestData.TestItemOfTightness;
                }
                else
                {
                    _backUpAsFound.IsPassTightness = _thisAsFoundTestData.IsPassTightness;
                    _backUpAsFound.TestItemOfTightness = _thisAsFoundTestData.TestItemOfTightness;
                }
            }
            else
            {
                _backUpAsFound.IsPassTightness = _thisAsFoundTestData.IsPassTightness;
                _backUpAsFound.TestItemOfTightness = _thisAsFoundTestData.TestItemOfTightness;
            }


            // With both backups present they share the same TestItemOfTightness; in non-JJG mode
            // the as-left backup gets this value but not IsPassTightness.
            if (this.BackUpAsFoundTestData != null && this.BackUpAsLeftTestData != null)
            {
                _backUpAsFound.TestItemOfTightness = _backUpAsLeft.TestItemOfTightness = _thisAsFoundTestData.TestItemOfTightness;
            }
            #endregion
            // Confirmed close after the write-back.
            this.RaiseCloseRequest(true);
        }

        public override void Cancel()
        {
            this.RaiseCloseRequest(false);
        }

        public override bool Validate()
        {
            // No validation is done, so Save is always allowed.
            return true;
        }
        /// <summary>
        /// 初始化数据显示
        /// </summary>
        public override void InitializationItem()
        {
            //指导条目
            MsgFirstItem = "压力变送器的测量部分在承受测量压力上限时(差压变送器为额定工作压力),不得有泄漏现象";

            // Same backup choice as Save; after the guidance text is reset, BuildData and then
            // TestDataBase.LoadData produce the TestData object that the view edits.
            if (this.JJGCalibrationMode)
            {
                if (this.BackUpAsLeftTestData != null)
                {
                    byte[] _bytes = this.BackUpAsLeftTestData.BuildData();
                    TestData = TestDataBase.LoadData(_bytes);
                }
                else
                {
                    byte[] _bytes = this.BackUpAsFoundTestData.BuildData();
                    TestData = TestDataBase.LoadData(_bytes);
                }
            }
            else
            {
                byte[] _bytes = this.BackUpAsFoundTestData.BuildData();
                TestData = TestDataBase.LoadData(_bytes);
            }
        }
    }
}
