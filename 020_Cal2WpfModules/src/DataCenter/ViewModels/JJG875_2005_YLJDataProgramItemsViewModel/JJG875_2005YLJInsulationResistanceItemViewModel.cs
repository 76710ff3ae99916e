/*
 * Records an insulation-resistance result on a JJG875_2005_TestData record. InitializationItem
 * sets TestData from the bytes of the as-left backup when JJGCalibrationMode is on and that backup
 * exists, and from the as-found backup otherwise. Save runs DoInsulationResistance on TestData,
 * copies the measured value, the pass flag and TestItemOfInsulationResistance into the backup
 * picked by nearly the same rule, and closes with true. Cancel closes with false without writing,
 * and InitializationItem must run before Save.
 */
using System.ComponentModel.Composition;
using Cal2.DomainModel;
using Cal2.Wpf.CommonResx;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels.JJG875_2005_YLJDataProgramItemsViewModel
{
    [ExportViewModel("Cal2DataProgram_JJG875_2005_LYJInsulationResistanceItemViewModel")]
    public class JJG875_2005YLJInsulationResistanceItemViewModel : TestItemViewModelBase
    {
        /// <summary>
        /// 视图
        /// </summary>
        private string _View;

        private bool _IsArtificialJudge;
        /// <summary>
        /// 是否人工判定
        /// </summary>
        public bool IsArtificialJudge
        {
            get { return _IsArtificialJudge; }
            set { SetPropertyValue(ref _IsArtificialJudge, value, "IsArtificialJudge"); }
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
        /// 视图
        /// </summary>
        public override string View { get { return _View; } }

        public JJG875_2005YLJInsulationResistanceItemViewModel()
        {
            this._View = "Cal2UI_PressureDataProgram_JJG875_2005YLJInsulationResistanceItemView";
        }

        public override void Save()
        {
            #region 保存检测结果

            // The cast is null unless InitializationItem loaded a JJG875_2005_TestData;
            // DoInsulationResistance runs before the copies so that its updates are what gets
            // written back.
            JJG875_2005_TestData _thisAsFoundTestData = this.TestData as JJG875_2005_TestData;
            _thisAsFoundTestData.DoInsulationResistance();

            //中间数据
            JJG875_2005_TestData _backUpAsFound = this.BackUpAsFoundTestData as JJG875_2005_TestData;
            JJG875_2005_TestData _backUpAsLeft = this.BackUpAsLeftTestData as JJG875_2005_TestData;

            if (this.JJGCalibrationMode)
            {
                // Unlike the check in InitializationItem, this tests the cast result, so an
                // as-left backup of another type is treated as absent and the as-found backup is
                // written instead.
                if (_backUpAsLeft != null)
                {
                    _backUpAsLeft.InsulationResistanceValue = _thisAsFoundTestData.InsulationResistanceValue;
                    _backUpAsLeft.IsPassInsulationResistanceItem = _thisAsFoundTestData.IsPassInsulationResistanceItem;
                    _backUpAsLeft.TestItemOfInsulationResistance = _thisAsFoundTestData.TestItemOfInsulationResistance;
                }
                else
                {
                    _backUpAsFound.InsulationResistanceValue = _thisAsFoundTestData.InsulationResistanceValue;
                    _backUpAsFound.IsPassInsulationResistanceItem = _thisAsFoundTestData.IsPassInsulationResistanceItem;
                    _backUpAsFound.TestItemOfInsulationResistance = _thisAsFoundTestData.TestItemOfInsulationResistance;
                }
            }
            else
            {
                _backUpAsFound.InsulationResistanceValue = _thisAsFoundTestData.InsulationResistanceValue;
                _backUpAsFound.IsPassInsulationResistanceItem = _thisAsFoundTestData.IsPassInsulationResistanceItem;
                _backUpAsFound.TestItemOfInsulationResistance = _thisAsFoundTestData.TestItemOfInsulationResistance;
            }


            // With both backups present, both end up with the same TestItemOfInsulationResistance;
            // in non-JJG mode as-left gets only this value, not the resistance value or the pass
            // flag.
            if (this.BackUpAsFoundTestData != null && this.BackUpAsLeftTestData != null)
            {
                _backUpAsFound.TestItemOfInsulationResistance = _backUpAsLeft.TestItemOfInsulationResistance = _thisAsFoundTestData.TestItemOfInsulationResistance;
            }
            #endregion
            // Closes with true once the chosen backup holds the result.
            this.RaiseCloseRequest(true);
        }

        public override void Cancel()
        {
            // Closes with false, and nothing is copied to the backups.
            this.RaiseCloseRequest(false);
        }

        public override bool Validate()
        {
            // Always valid, so input never blocks Save.
            return true;
        }
        /// <summary>
        /// 初始化数据显示
        /// </summary>
        public override void InitializationItem()
        {
            // Picks the as-left backup only in JJG mode when it exists; BuildData and
            // TestDataBase.LoadData turn it into the TestData object that the view edits.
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
