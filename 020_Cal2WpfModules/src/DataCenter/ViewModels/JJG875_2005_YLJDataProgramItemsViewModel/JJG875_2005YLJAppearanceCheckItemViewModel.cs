/*
 * Drives a five-item appearance check on a JJG875_2005_TestData record. InitializationItem fills
 * five fixed guidance texts and sets TestData to a record rebuilt from the bytes of one backup:
 * the as-left backup when JJGCalibrationMode is on and that backup exists, otherwise the as-found
 * backup. Save runs DoAppearanceCheck on TestData, then writes its five pass flags and
 * TestItemOfAppearanceCheck into the backup chosen by the same rule, so InitializationItem must
 * run before Save. Save closes the item with true, while Cancel closes with false and writes
 * nothing back.
 */
using System;
using System.ComponentModel.Composition;
using Cal2.DomainModel;
using Cal2.Wpf.CommonResx;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels.JJG875_2005_YLJDataProgramItemsViewModel
{
    /// <summary>
    /// The string here is the export key for this view model, which differs from the view name that
    /// View returns.
    /// </summary>
    [ExportViewModel("Cal2DataProgram_JJG875_2005_YLJAppearanceCheckItemViewModel")]
    public class JJG875_2005YLJAppearanceCheckItemViewModel : TestItemViewModelBase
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
        /// 指导条目第二项
        /// </summary>
        public string MsgSecondItem
        {
            get { return _MsgSecondItem; }
            set { SetPropertyValue(ref _MsgSecondItem, value, "MsgSecondItem"); }
        }

        /// <summary>
        /// 指导条目第三项
        /// </summary>
        public string MsgThirdItem
        {
            get { return _MsgThirdItem; }
            set { SetPropertyValue(ref _MsgThirdItem, value, "MsgThirdItem"); }
        }

        /// <summary>
        /// 指导条目第四项
        /// </summary>
        private string _MsgFourthItem;

        /// <summary>
        /// 指导条目第四项
        /// </summary>
        public string MsgFourthItem
        {
            get { return _MsgFourthItem; }
            set { SetPropertyValue(ref _MsgFourthItem, value, "MsgFourthItem"); }
        }

        /// <summary>
        /// 指导条目第五项
        /// </summary>
        private string _MsgFifthItem;

        /// <summary>
        /// 指导条目第五项
        /// </summary>
        public string MsgFifthItem
        {
            get { return _MsgFifthItem; }
            set { SetPropertyValue(ref _MsgFifthItem, value, "MsgFifthItem"); }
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
            // Working record that the view edits; each InitializationItem call replaces it, and
            // Save reads it back expecting a JJG875_2005_TestData.
            get { return this._TestData; }
            set { this.SetPropertyValue(ref _TestData, value, "TestData"); }
        }

        /// <summary>
        /// 指导条目消息
        /// </summary>
        private string _MsgFirstItem = String.Empty;

        /// <summary>
        /// 指导条目第二项消息
        /// </summary>
        private string _MsgSecondItem = String.Empty;

        /// <summary>
        /// 指导条目第三项消息
        /// </summary>
        private string _MsgThirdItem = String.Empty;

        public JJG875_2005YLJAppearanceCheckItemViewModel()
        {
            // View has no setter, so this name is the only value it returns for the life of the
            // instance.
            this._View = "Cal2UI_PressureDataProgram_JJG875_2005YLJAppearanceCheckItemView";
        }

        public override void Save()
        {
            #region 保存检测结果

            // The as cast yields null unless TestData holds a JJG875_2005_TestData, which
            // InitializationItem is expected to have loaded.
            JJG875_2005_TestData _thisAsFoundTestData = this.TestData as JJG875_2005_TestData;
            // Runs before the copies below, so whatever it updates on the working record is what
            // reaches the backup.
            _thisAsFoundTestData.DoAppearanceCheck();

            //中间数据
            JJG875_2005_TestData _backUpAsFound = this.BackUpAsFoundTestData as JJG875_2005_TestData;
            JJG875_2005_TestData _backUpAsLeft = this.BackUpAsLeftTestData as JJG875_2005_TestData;

            // Same selection as InitializationItem, so results go back to the record they were
            // loaded from: mode on with an as-left backup writes as-left, and mode on without one,
            // or mode off, writes as-found.
            if (this.JJGCalibrationMode)
            {
                if (this.BackUpAsLeftTestData != null)
                {
                    _backUpAsLeft.IsPassFirstItem = _thisAsFoundTestData.IsPassFirstItem;
                    _backUpAsLeft.IsPassSecondItem = _thisAsFoundTestData.IsPassSecondItem;
                    _backUpAsLeft.IsPassThirdItem = _thisAsFoundTestData.IsPassThirdItem;
                    _backUpAsLeft.IsPassFourthItem = _thisAsFoundTestData.IsPassFourthItem;
                    _backUpAsLeft.IsPassFifthItem = _thisAsFoundTestData.IsPassFifthItem;
                    _backUpAsLeft.TestItemOfAppearanceCheck = _thisAsFoundTestData.TestItemOfAppearanceCheck;
                }
                else
                {
                    _backUpAsFound.IsPassFirstItem = _thisAsFoundTestData.IsPassFirstItem;
                    _backUpAsFound.IsPassSecondItem = _thisAsFoundTestData.IsPassSecondItem;
                    _backUpAsFound.IsPassThirdItem = _thisAsFoundTestData.IsPassThirdItem;
                    _backUpAsFound.IsPassFourthItem = _thisAsFoundTestData.IsPassFourthItem;
                    _backUpAsFound.IsPassFifthItem = _thisAsFoundTestData.IsPassFifthItem;
                    _backUpAsFound.TestItemOfAppearanceCheck = _thisAsFoundTestData.TestItemOfAppearanceCheck;
                }
            }
            else
            {
                _backUpAsFound.IsPassFirstItem = _thisAsFoundTestData.IsPassFirstItem;
                _backUpAsFound.IsPassSecondItem = _thisAsFoundTestData.IsPassSecondItem;
                _backUpAsFound.IsPassThirdItem = _thisAsFoundTestData.IsPassThirdItem;
                _backUpAsFound.IsPassFourthItem = _thisAsFoundTestData.IsPassFourthItem;
                _backUpAsFound.IsPassFifthItem = _thisAsFoundTestData.IsPassFifthItem;
                _backUpAsFound.TestItemOfAppearanceCheck = _thisAsFoundTestData.TestItemOfAppearanceCheck;
            }



            // When both backups exist, both get the same TestItemOfAppearanceCheck; with the mode
            // off, for example, as-left receives this value but none of the five pass flags.
            if (this.BackUpAsFoundTestData != null && this.BackUpAsLeftTestData != null)
            {
                _backUpAsFound.TestItemOfAppearanceCheck = _backUpAsLeft.TestItemOfAppearanceCheck = _thisAsFoundTestData.TestItemOfAppearanceCheck;
            }
            #endregion
            // Signals a confirmed close only after the write-back has finished.
            this.RaiseCloseRequest(true);
        }

        public override void Cancel()
        {
            // Only closes with false; changes to TestData are not copied to either backup.
            this.RaiseCloseRequest(false);
        }

        public override bool Validate()
        {
            // No input check blocks Save, because every state counts as valid.
            return true;
        }
        /// <summary>
        /// 初始化数据显示
        /// </summary>
        public override void InitializationItem()
        {
            //指导条目
            MsgFirstItem = "新制造的压力计结构坚固，外露件的镀层、涂层应光洁，不应有剥脱、划痕。\r\n" +
                           "开关、旋（按）钮等功能键及接（插）件应完好牢固。\r\n" +
                           "使用中和修理后的压力计不应有影响其计量性能的缺失。";
            // All five texts are reassigned on every call, so they do not depend on the loaded
            // record.
            MsgSecondItem = "压力计的铭牌上或适当位置上应标明产品名称、型号、规格、测量范围、准确度等级、\r\n" +
                            "制造单位、出厂编号、制造年月、制造计量器具许可证的标记（编号）等信息，并清晰可辨。";
            MsgThirdItem = "用于差压测量的压力计压力输入端口处应有高压(H)、低压(L)的标志。";
            MsgFourthItem = "用于绝压测量的压力计应有绝压的标志或符号。";
            MsgFifthItem = "数字显示应笔画齐全，不应出现缺笔画的现象。";

            // BuildData turns the chosen backup into bytes and TestDataBase.LoadData builds the
            // TestData object from them; the branch picks the same backup that Save later writes
            // to.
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
