/*
 * A view-model node for one process measurement point in a test program, holding a display name, a
 * calibrating flag, a prompt text and links to the previous and next points. Every setter goes
 * through SimpleViewModel.SetPropertyValue, with an expression that names the property. Enqueue
 * appends a point to a collection and links it to the collection's current last element, so list
 * order and the Previous/Next chain match when items are added only through it. The static Standby
 * point is a lone node with no links, named from the localized standby string when the type is
 * first used.
 */
using System.Collections.Generic;
using System.Linq;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.BarometerTestProgram.Utils
{
    /// <summary>
    /// 测试程序过程测量点
    /// </summary>
    public class ProcessTestItem : SimpleViewModel
    {
        #region Properties

        #region Property: TestItemName

        /// <summary>
        /// Backing field for the display name; set it through the property so SetPropertyValue
        /// runs.
        /// </summary>
        private string _TestItemName;

        /// <summary>
        /// 测试项名称
        /// </summary>
        public string TestItemName
        {
            get
            {
                return this._TestItemName;
            }
            set
            {
                this.SetPropertyValue(ref this._TestItemName, value, () => this.TestItemName);
            }
        }

        #endregion

        #region Property: IsCalibrating

        /// <summary>
        /// Backing field for the calibrating flag; the Standby point starts with it false.
        /// </summary>
        private bool _IsCalibrating;

        /// <summary>
        /// 是否校准
        /// </summary>
        public bool IsCalibrating
        {
            get
            {
                return this._IsCalibrating;
            }
            set
            {
                this.SetPropertyValue(ref this._IsCalibrating, value, () => this.IsCalibrating);
            }
        }

        #endregion

        #region Property: CalibratingPromptText

        private string _CalibratingPromptText;

        /// <summary>
        /// 校准中提示文字
        /// </summary>
        public string CalibratingPromptText
        {
            get
            {
                return this._CalibratingPromptText;
            }
            set
            {
                this.SetPropertyValue(ref this._CalibratingPromptText, value, () => this.CalibratingPromptText);
            }
        }

        #endregion

        #region Property: Previous

        /// <summary>
        /// Set by Enqueue on the appended item; null means the item is first in its chain or was
        /// never linked.
        /// </summary>
        private ProcessTestItem _Previous;

        /// <summary>
        /// 上一个过程测量点
        /// </summary>
        public ProcessTestItem Previous
        {
            get
            {
                return this._Previous;
            }
            set
            {
                this.SetPropertyValue(ref this._Previous, value, () => this.Previous);
            }
        }

        #endregion

        #region Property: Next

        /// <summary>
        /// Set by Enqueue on the previous last item; null means nothing was appended after this
        /// one.
        /// </summary>
        private ProcessTestItem _Next;

        /// <summary>
        /// 下一个过程测量点
        /// </summary>
        public ProcessTestItem Next
        {
            get
            {
                return this._Next;
            }
            set
            {
                this.SetPropertyValue(ref this._Next, value, () => this.Next);
            }
        }

        #endregion

        #endregion

        #region Static Fields

        /// <summary>
        /// 待机状态点
        /// </summary>
        public static ProcessTestItem Standby = new ProcessTestItem()
        {
            TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PROGRAMSTATUS_STANDBY"),
            IsCalibrating = false,
            CalibratingPromptText = string.Empty,
            Previous = null,
            Next = null
        };

        #endregion

        #region Methods

        /// <summary>
        /// 加入集合
        /// </summary>
        /// <param name="processTestItemList">过程测量点集合</param>
        public void Enqueue(ICollection<ProcessTestItem> processTestItemList)
        {
            // A null collection is ignored, and the item stays unlinked.
            if (processTestItemList != null)
            {
                // LastOrDefault follows the collection's enumeration order. On an empty collection
                // it gives null, so the item becomes the head and its Previous is left as it was.
                ProcessTestItem last = processTestItemList.LastOrDefault();
                if (last != null)
                {
                    // Links both ways before adding. For example, with [A, B], enqueuing C sets
                    // B.Next = C and C.Previous = B, then appends it to give [A, B, C].
                    last.Next = this;
                    this.Previous = last;
                }
                // The item is added whether or not a predecessor was found.
                processTestItemList.Add(this);
            }
        }
        #endregion
    }
}
