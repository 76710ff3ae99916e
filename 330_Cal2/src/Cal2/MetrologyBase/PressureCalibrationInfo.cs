/*
 * Groups small serializable settings types. These are a scale multiplier for dial pressure gauges,
 * and a bindable per-field query setting that says what to do when a query finds nothing or finds
 * a different value. Two option classes pair those action values with display names.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;

using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.MetrologyBase.MeasureValue;
using Selbera.Comm.Common;
using Cal2.Wpf.ModuleBase.Localization;


namespace Cal2.MetrologyBase
{
    /// <summary>
    /// 刻度盘压力表延伸信息。
    /// </summary>
    [Serializable]
    public class DialPressureGaugeExtendInfo
    {
        /// <summary>
        /// Defaults to 1, both here and in the constructor's optional argument, so an instance
        /// built without an argument keeps 1.
        /// </summary>
        private double _ScaleMultiplier = 1.0;
        /// <summary>
        /// 示度值倍数。
        /// </summary>
        public double ScaleMultiplier
        {
            get { return _ScaleMultiplier; }
            set { _ScaleMultiplier = value; }
        }

        /// <summary>
        /// 刻度盘压力表延伸信息。
        /// </summary>
        /// <param name="scaleMultiplier">
        /// <para>示度值倍数。</para>
        /// <para>范例：立式标准装置。-0.1~3KPa规程规定标注值为-0.05~1.5KPa。故倍数为2。</para>
        /// </param>
        public DialPressureGaugeExtendInfo(double scaleMultiplier = 1)
        {
            // Assigns the field directly with no check, so zero or negative multipliers are stored
            // as given.
            this._ScaleMultiplier = scaleMultiplier;
        }
    }

    /// <summary>
    /// 查询字段的设置信息
    /// </summary>
    [Serializable]
    public class QueryFieldSetting : Cal2.Windows.Mvvm.SimpleViewModel
    {
        /// <summary>
        /// The field this setting applies to; nothing here requires it to be set.
        /// </summary>
        private QueryFieldItem fieldItem;
        /// <summary>
        /// 字段名称
        /// </summary>
        public QueryFieldItem FieldItem
        {
            get { return fieldItem; }
            set { this.SetPropertyValue(ref fieldItem, value, () => FieldItem); }
        }

        /// <summary>
        /// Fields take part in queries unless this is turned off.
        /// </summary>
        private Boolean _IsParticipateQuery = true;
        /// <summary>
        /// 是否参与查询
        /// </summary>
        public Boolean IsParticipateQuery
        {
            get { return _IsParticipateQuery; }
            set { SetPropertyValue(ref _IsParticipateQuery, value, () => IsParticipateQuery); }
        }

        /// <summary>
        /// By default, an empty query result keeps the field's current value.
        /// </summary>
        private FieldNoResultAction _NoQueryResultAction = FieldNoResultAction.KeepExisting;
        /// <summary>
        /// 无结果时的操作
        /// </summary>
        public FieldNoResultAction NoQueryResultAction
        {
            get { return _NoQueryResultAction; }
            set { SetPropertyValue(ref _NoQueryResultAction, value, () => NoQueryResultAction); }
        }

        /// <summary>
        /// By default, a differing query result replaces the field's current value.
        /// </summary>
        private FieldDifferentResultAction _DifferentQueryResultAction = FieldDifferentResultAction.Replace;
        /// <summary>
        /// 查询结果不一致时的操作
        /// </summary>
        public FieldDifferentResultAction DifferentQueryResultAction
        {
            get { return _DifferentQueryResultAction; }
            set { SetPropertyValue(ref _DifferentQueryResultAction, value, () => DifferentQueryResultAction); }
        }
    }


    /// <summary>
    /// 查询无结果时操作项
    /// </summary>
    public class QueryNoResultActionOption
    {
        /// <summary>
        /// 选项值
        /// </summary>
        public FieldNoResultAction Value { get; set; }
        /// <summary>
        /// 平台显示名称
        /// </summary>
        public string DisplayName { get; set; }
    }

    /// <summary>
    /// 查询不一致时操作项
    /// </summary>
    public class QueryDifferentResultActionOption
    {
        /// <summary>
        /// 选项值
        /// </summary>
        public FieldDifferentResultAction Value { get; set; }
        /// <summary>
        /// 平台显示名称
        /// </summary>
        public string DisplayName { get; set; }
    }
}
