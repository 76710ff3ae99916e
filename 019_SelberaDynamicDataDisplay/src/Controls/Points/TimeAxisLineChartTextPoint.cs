/*
 * Extends the chart point with a label and an optional bag of extra fields. The label is either
 * the stored Text or, when a TextMapping delegate is set, whatever that delegate returns for this
 * point. Export and import carry the text, the delegate and the dictionary through TextPointData.
 */
using System;
using System.Collections.Generic;
using Selbera.DynamicDataDisplay.Controls.ElementData;
using Selbera.DynamicDataDisplay.Controls.Interfaces;

namespace Selbera.DynamicDataDisplay.Controls.Points
{
    public class TimeAxisLineChartTextPoint : TimeAxisLineChartPoint
    {
        /// <summary>
        /// When set, this overrides Text in BuildText. It receives this point as an object.
        /// </summary>
        public Func<object, string> TextMapping { get; set; } = null;

        public string Text { get; set; }

        /// <summary>
        /// Example: with Text "a" and a mapping that returns the Y value as a string, a point with
        /// Y 3 yields "3" instead of "a".
        /// </summary>
        public string BuildText()
        {
            string text = this.Text;
            if (TextMapping != null)
            {
                text = TextMapping(this);
            }
            return text;
        }

        /// <summary>
        /// Calls BuildText, so the mapping delegate runs on every ToString.
        /// </summary>
        public override string ToString() => $"{TimeAt}|{TimeLong};{YValue};{BuildText()}";

        public Dictionary<object, object> ExtraFields { get; set; } = null;

        #region Implements Interface of IDataExportable - ExportData() / ImportData()

        public override IChartElementData ExportData()
        {
            // The delegate and dictionary references are stored as they are, so the exported
            // record shares them with this point.
            return new TextPointData
            {
                YValue = this.YValue,
                TimeAt = this.TimeAt,
                TimeLong = this.TimeLong,
                Text = this.Text,
                TextMapping = this.TextMapping,
                ExtraFields = this.ExtraFields,
            };
        }

        public override void ImportData(IChartElementData chartElementData)
        {
            // A plain PointData does not match here and the base import is not called, so such a
            // record leaves this point unchanged.
            if (chartElementData is TextPointData textPointData)
            {
                this.YValue = textPointData.YValue;
                this.TimeAt = textPointData.TimeAt;
                this.TimeLong = textPointData.TimeLong;
                this.Text = textPointData.Text;
                this.TextMapping = textPointData.TextMapping;
                this.ExtraFields = textPointData.ExtraFields;
            }
        }

        #endregion

        #region Equality

        public bool Equals(TimeAxisLineChartTextPoint other)
        {
            // TextMapping is compared as delegate equality, and ExtraFields by dictionary
            // reference rather than by contents.
            return  other != null
                    && this.YValue == other.YValue
                    && this.TimeAt == other.TimeAt
                    && this.TimeLong == other.TimeLong
                    && this.Text == other.Text
                    && this.TextMapping == other.TextMapping
                    && this.ExtraFields == other.ExtraFields;
        }

        #endregion
    }
}
